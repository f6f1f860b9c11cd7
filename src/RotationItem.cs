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
			Touch fingerMove=Input.GetTouch(0);
			// As in the mouse path, only a hit on this object, active and tagged, rotates it.
			RaycastHit2D [] isPuzzle= Physics2D.RaycastAll(Camera.main.ScreenPointToRay(fingerMove.position).origin,Camera.main.ScreenPointToRay(fingerMove.position).direction);
			foreach(RaycastHit2D hit2d in isPuzzle)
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
			RaycastHit2D [] isPuzzle = Physics2D.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition).origin,Camera.main.ScreenPointToRay(Input.mousePosition).direction);
			for(int count=0;count<isPuzzle.Length;count++)
			{
				// Right-click only rotates when the hit object is this one, active and tagged.
				if(isPuzzle[count].transform.gameObject.activeSelf==true&&isPuzzle[count].transform.tag=="RotationPuzzleItem"&&transform==isPuzzle[count].transform)
				{
					transform.Rotate(0,0,90);
					return;
				}
			}
		}
	}
}
