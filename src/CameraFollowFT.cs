/*
 * Makes an orthographic camera follow Target while keeping it inside rectangular zones, then drags
 * a background quad along and scrolls its texture. CameraZone entries are in chip units, with x
 * and z as the horizontal bounds and y and w as the vertical bounds; they are shifted half a chip
 * and scaled by ChipSize. Each LateUpdate uses the first zone that contains the target, or the
 * last zone it found, and on each axis either clamps the camera or centres it. The position is
 * rounded to 0.01 for rendering and restored in OnRenderObject.
 */
using UnityEngine;

public class CameraFollowFT : MonoBehaviour
{
	public GameObject Target;

	public float ZDistance = 5.0f;
	public float BackGroundDistance = 6.0f;
	public float ScrollScale = 1.0f;

	public float ChipSize = 0.24f;

	public Vector4[] CameraZone;

	private int curZone;

	private GameObject BackGround;

	private Material BackGroundMat;


	private Vector3 cashPosition;
	private float CameraWidth
	{
		get
		{
			return CameraHeight * viewCamera.aspect;
		}
	}
	private float CameraHeight
	{
		get
		{
			return 2.0f * viewCamera.orthographicSize;
		}
	}
	
	private Camera viewCamera;

	void Awake()
	{
		BackGround = gameObject.transform.FindChild("BackGround").gameObject;

		BackGroundMat = BackGround.GetComponent<Renderer>().material;
		
		viewCamera = GetComponent< Camera >();
	}
	
	void LateUpdate()
	{
		float followX = Target.transform.position.x;
		float followY = Target.transform.position.y;


		int lastZone = curZone;

		Vector4 zone = Vector4.zero ;
		bool IsContain = false;
		for (int i = 0; i < CameraZone.Length; i++)
		{
			// For example, zone (0,0,40,20) with ChipSize 0.24 becomes (-0.5,0.5,39.5,20.5)×0.24 =
			// (-0.12,0.12,9.48,4.92).
			Vector4 end = (CameraZone[i] - new Vector4(1,-1,1,-1) * 0.5f) * ChipSize;
			if ( (followX > end.x) && (followX < end.z) && (followY > end.y) && (followY < end.w) )
			{
				IsContain = true;
				curZone = i;
				zone = end;

				break;
			}
		}
		if (IsContain)
		{
			
			// A zone wider than the view keeps the camera centre half a view-width inside each
			// edge; a narrower zone pins the camera to the zone's middle.
			if ((zone.z - zone.x) > CameraWidth)
				followX = Mathf.Clamp(followX, zone.x + CameraWidth/2.0f, zone.z - CameraWidth/2.0f); 
			else
				followX = (zone.z + zone.x) / 2.0f;

			if ((zone.w - zone.y) > CameraHeight)
				followY = Mathf.Clamp(followY, zone.y + CameraHeight/2.0f, zone.w - CameraHeight/2.0f); 
			else
				followY = (zone.w + zone.y) / 2.0f;



			gameObject.transform.position = new Vector3(followX, followY, 0);

			gameObject.transform.position += ZDistance * Vector3.back;
		}
		else
		{
			// The target is outside every zone, so the last zone it was in still bounds the
			// camera; curZone starts at 0, so CameraZone must not be empty.
			Vector4 end = (CameraZone[lastZone] - new Vector4(1,-1,1,-1) * 0.5f) * ChipSize;
			if ( (end.z - end.x) > CameraWidth)
				followX = Mathf.Clamp(followX, end.x + CameraWidth/2.0f, end.z - CameraWidth/2.0f); 
			else
				followX = (end.z + end.x) / 2.0f;
			
			if ((end.w - end.y) > CameraHeight)
				followY = Mathf.Clamp(followY, end.y + CameraHeight/2.0f, end.w - CameraHeight/2.0f); 
			else
				followY = (end.w + end.y) / 2.0f;
			
			gameObject.transform.position = new Vector3(followX, followY, 0);
			gameObject.transform.position += ZDistance * Vector3.back;


		}

		
		
		BackGround.transform.position = gameObject.transform.position;
		BackGround.transform.position += BackGroundDistance * Vector3.forward;
		Vector2 TexturePoint = BackGround.transform.position;
		// The offset is the background's world position divided by the texture size over 100,
		// times ScrollScale.
		BackGroundMat.SetTextureOffset("_MainTex", 
			new Vector2(TexturePoint.x/(BackGroundMat.mainTexture.width / 100.0f)*ScrollScale,
			TexturePoint.y/(BackGroundMat.mainTexture.height / 100.0f)*ScrollScale));
		
		
		// The unrounded position is cached so OnRenderObject can put it back after rendering from
		// the rounded one; for example, x 1.237 renders at 1.24.
		cashPosition = transform.position;
		
		transform.localPosition = new Vector3( Mathf.Round(cashPosition.x*100.0f)/100.0f, Mathf.Round(cashPosition.y*100.0f)/100.0f, Mathf.Round(cashPosition.z*100.0f)/100.0f );

		}
	
	/*  ‰÷»æ∂‘œÛ ±£¨ œ‘ æŒª÷√  */
	void OnRenderObject()
	{
		transform.position = cashPosition;
	}
}
