using UnityEngine;

public class CameraSetting : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Camera camera = GetComponent< Camera >();

		// Integer division: 720 / 32 gives a size of 22 and drops the fraction.
		camera.orthographicSize = Screen.height / 32;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
