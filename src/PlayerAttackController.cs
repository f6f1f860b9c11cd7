using UnityEngine;

public class PlayerAttackController : MonoBehaviour {
    private GameObject weapon;

    private GameObject attack_target;
    private string attack_method01;
    private string attack_method02;
    private string attack_special;

    void Awake()
    {
        // Picks only the first object tagged Boss found at Awake; a boss spawned later is not
        // found.
        attack_target = GameObject.FindGameObjectWithTag("Boss");
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void Attack_Method01()
    {

    }
}
