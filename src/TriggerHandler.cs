/*
 * Records 2D trigger contacts in two static fields that every instance shares: a code in
 * mCollideNo and the other object's name in mBoxName, both chosen by this object's name.
 */
using UnityEngine;

public class TriggerHandler : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	public static int mCollideNo;
    public static string mBoxName = string.Empty;

	void OnTriggerExit2D( Collider2D other)
	{
		if (this.gameObject.name == "GreenStatusSprite") 
		{

			mCollideNo = 1;
            mBoxName = other.gameObject.name;
		}
		else if(other.gameObject.name != "BonusSprite" && this.gameObject.name=="GameObject")
		{
			mCollideNo=2;
            mBoxName = other.gameObject.name;
		}
		else if(this.gameObject.name=="TopSprite")
		{
			// TopSprite sets code 3 but leaves mBoxName as it was.
			mCollideNo=3;
		}
		else
		{
			mCollideNo=0;
		}
	}
	/// <summary>
	/// Only GameObject_1, _2 or _3 set code 4; other objects change nothing.
	/// </summary>
	void OnTriggerEnter2D( Collider2D other)
	{
		if (this.gameObject.name == "GameObject_1")
		{
			
			mCollideNo = 4;
            mBoxName = other.gameObject.name;

		}
		else if(this.gameObject.name=="GameObject_2")
		{
			mCollideNo=4;
            mBoxName = other.gameObject.name;
		}
		else if(this.gameObject.name=="GameObject_3")
		{
			mCollideNo=4;
            mBoxName = other.gameObject.name;
		}
	}
}
