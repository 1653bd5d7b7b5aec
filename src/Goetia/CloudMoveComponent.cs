using UnityEngine;

namespace Goetia
{
	public class CloudMoveComponent : MonoBehaviour
	{
		int materialIndex = 0;
	
		static Vector2 uvAnimationRate = new Vector2( -0.01f, 0.0f );
		static string textureName = "_MainTex";
	
		/// <summary>
		/// Static, so shared by all instances; the first instance updated in a frame adds that frame's
		/// step.
		/// </summary>
		static Vector2 uvOffset = Vector2.zero;
		static float timeOffset = -1f;
	
		Renderer cloudRenderer;
	
		// Use this for initialization
		void Start(){
			cloudRenderer = GetComponent<Renderer>();
		}
	
		// Update is called once per frame
		void LateUpdate() 
		{
			if( timeOffset != Time.time )
			{
				timeOffset = Time.time;
				uvOffset += ( uvAnimationRate * Time.deltaTime );
			}
			// The offset keeps advancing while the renderer is hidden.
			if( cloudRenderer.enabled )
			{
				cloudRenderer.materials[ materialIndex ].SetTextureOffset( textureName, uvOffset );
			}
		}
	}
}
