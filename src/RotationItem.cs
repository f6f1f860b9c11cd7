using UnityEngine;
//旋转解密
public class RotationItem : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
	
	}
		
	void Update ()
	{
		// In the editor the right mouse button is used; elsewhere a single touch is.
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform== RuntimePlatform.WindowsEditor)
		{
			ItemRotationMouse();
		}else
		{
			ItemRotationTouch();
		}
	}
	
	private void ItemRotationTouch()
	{
		if (Input.touchCount==1&&Input.GetTouch(0).phase==TouchPhase.Began)
		{
			Touch touch=Input.GetTouch(0);
			// As in the mouse path, only a hit on this object, active and tagged, rotates it.
			RaycastHit2D [] hits= Physics2D.RaycastAll(Camera.main.ScreenPointToRay(touch.position).origin,Camera.main.ScreenPointToRay(touch.position).direction);
			foreach(RaycastHit2D hit2d in hits)
			{
				if(hit2d.transform.gameObject.activeSelf==true&&hit2d.transform.tag=="RotationPuzzleItem"&&transform==hit2d.transform)
				{				
					// Only the frame the touch begins adds 90 degrees, so holding does not spin it.
					transform.Rotate(0,0,90);
					return;
				}
			}
		}
		
	}
	
	private void ItemRotationMouse()
	{
		if(Input.GetMouseButtonDown(1))
		{
			RaycastHit2D [] hits = Physics2D.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition).origin,Camera.main.ScreenPointToRay(Input.mousePosition).direction);
			for(int count=0;count<hits.Length;count++)
			{
				// Right-click only rotates when the hit object is this one, active and tagged.
				if(hits[count].transform.gameObject.activeSelf==true&&hits[count].transform.tag=="RotationPuzzleItem"&&transform==hits[count].transform)
				{
					transform.Rotate(0,0,90);
					return;
				}
			}
		}
	}
}
