/*
 * Image effect that blurs the camera frame and blends it with the sharp frame through a mask.
 * OnRenderImage downsamples the frame to quarter size and runs iterations passes of a four-tap
 * blur whose spread jitters with Perlin noise. It then draws through the lerp material, which is
 * given the sharp frame, the blur and the mask texture. Both materials are static, so every
 * BlurMask shares them; OnDisable destroys them and the getters rebuild them on next use.
 */
using UnityEngine; 
 
 public class BlurMask : MonoBehaviour { 
	public Shader blurShader; 
	public Shader lerpShader;
	public Texture mask;
	private static Material m_MaterialLerp;
	private Texture unblur;
	private Texture blur;

	[Range(0, 10)]
	public int iterations = 3; 

	[Range(0, 1)] 
	public float blurSpread = 0.6f; 

	protected Material material { 
		get { 
			if (m_Material == null) { 
				m_Material = new Material(blurShader); 
				m_Material.hideFlags = HideFlags.DontSave; 
			} 
			return m_Material; 
		} 
	}
	  protected Material materialLerp {
		get {
			// Textures are bound when this material is created, on the first OnRenderImage after
			// unblur is set, and again by each OnRenderImage to its own frame.
			if (m_MaterialLerp == null) {
				m_MaterialLerp = new Material(lerpShader);
				m_MaterialLerp.SetTexture("_MainTex", unblur);
				m_MaterialLerp.SetTexture("_BlurTex", unblur);
				m_MaterialLerp.SetTexture ("_mask", mask);
				m_MaterialLerp.hideFlags = HideFlags.DontSave;
			} 
			return m_MaterialLerp;
		}
	} 
	  static Material m_Material = null; 
	 
	 
	 protected void OnDisable() { 
		 if (m_Material) { 
			 DestroyImmediate (m_Material); 
		 } 
		 if (m_MaterialLerp) {
			 DestroyImmediate (m_MaterialLerp); 
		 }
	 } 
	 
	 
	 /// <summary>
	 /// When blurShader is set, the support check reads material, which also creates the shared
	 /// blur material.
	 /// </summary>
	 protected void Start () 
	 { 
		 // Disable if we don't support image effects 
		 if (!blurShader || !material.shader.isSupported) 
		 { 
			 enabled = false; 
			 return; 
		 } 
	 } 

	public void FourTapCone (RenderTexture source, RenderTexture dest, int iteration) { 
		// The tap offset grows with the pass index: pass 0 is always 0.5, while pass 2 with
		// blurSpread 0.6 and noise 0.5 gives 0.5 + 2 * 0.6 * 0.5 = 1.1.
		float off = 0.5f + iteration * blurSpread * Mathf.PerlinNoise(Time.time,Time.time); 
		Graphics.BlitMultiTap (source, dest, material, 
		                       new Vector2(-off, -off), 
		                       new Vector2(-off, off), 
		                       new Vector2( off, off), 
		                       new Vector2( off, -off) 
		                       ); 
	} 


	 void DownSample4x (RenderTexture source, RenderTexture dest) { 
		 float off = 1.0f; 
		 Graphics.BlitMultiTap (source, dest, material, 
		                        new Vector2(-off, -off), 
		                        new Vector2(-off, off), 
		                        new Vector2( off, off), 
		                        new Vector2( off, -off) 
		                        ); 
	 } 

	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		unblur = source;
		// Integer division, so a 1920x1080 frame is blurred at 480x270.
		int rtW = source.width/4; 
		int rtH = source.height/4; 
		
		// downsample 
		RenderTexture buffer = RenderTexture.GetTemporary (rtW, rtH, 0); 
		DownSample4x (source, buffer); 
		
		// Each pass draws into a fresh temporary and releases the previous one, so only one blur
		// buffer is held after the loop; with iterations 0 the downsampled copy serves as the
		// blur.
		for (int i = 0; i < iterations; i++) { 
			// horizontal blur 
			RenderTexture buffer1 = RenderTexture.GetTemporary (rtW, rtH, 0); 
			FourTapCone (buffer, buffer1, i); 
			RenderTexture.ReleaseTemporary (buffer); 
			buffer = buffer1; 
		} 
		blur = buffer;
		materialLerp.SetTexture("_MainTex", unblur);
		materialLerp.SetTexture("_BlurTex", blur);

		Graphics.Blit (buffer, destination, materialLerp); 
		RenderTexture.ReleaseTemporary (buffer);
	} 
} 
