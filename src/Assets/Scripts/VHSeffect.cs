using UnityEngine;

[ExecuteInEditMode]
public class VHSeffect : MonoBehaviour {
	public static bool disableChromaticAberration;

	[SerializeField]
	Texture noiseText;

	//store some noise textures ahead of timer
	Texture[] _backupNoise;

	[SerializeField]
	Texture[] staticTextureMask = new Texture[2];

	[Space(25)]

	public float intensity = 0.64f;

	public float alpha = 1;

	public float noiseOffset = 0.03f;

	public float staticMaskY = 0.0f;

	public float staticMagnetude = 0.03f;

	public float saturation = 0.5f;

	public bool scrollYMask;

	public Vector2 noiseMaxOffset;

	[SerializeField]
	Shader shader;

	Material m_Material;

	/// <summary>
	/// Creates the material on first use or after it has been destroyed. DontSave keeps it out of
	/// saved scenes, so OnDestroy has to free it.
	/// </summary>
	Material _material {
		get {
			if (m_Material == null) {
				m_Material = new Material (shader);
				m_Material.hideFlags = HideFlags.DontSave;
			}
			return m_Material;
		}
	}

	float saturationSave;

	void Awake () {
		m_Material = new Material (shader);
		m_Material.hideFlags = HideFlags.DontSave;


		_material.SetTexture ("_SecondaryTex", noiseText);
		_material.SetTexture ("_StaticTex", staticTextureMask[0]);
		_material.SetTexture ("_StaticMask", staticTextureMask[1]);

		_material.SetFloat ("_OffsetStaticY", staticMaskY);

		_material.SetFloat ("_OffsetPosY", 0);
		_material.SetFloat ("_OffsetColor", 0.005f);
		_material.SetFloat ("_OffsetDistortion", 2000);


		_material.SetFloat ("_Intensity", intensity);
		_material.SetFloat ("_Alpha", alpha);
		// The shader receives a tenth of staticMagnetude, here and in OnRenderImage alike.
		_material.SetFloat ("_StaticMagnetude", staticMagnetude * 0.1f);
		_material.SetFloat ("_Saturation", saturation);

		saturationSave = saturation;

		//call all textures from the resource folder and store them in a variable to replace on command to avoid memory leaks due to instantiated var 
		_backupNoise = Resources.LoadAll<Texture> ("NoiseTextures");
		ApplyConfigurations ();
	}

	void OnDestroy () {
		DestroyImmediate (m_Material);
	}

	/**
	 * DIFFERENT CONFIGURATION SETTINGS; only applies after changes to the game settings
	 */
	 public void ApplyConfigurations()
	 {
	 	// With the setting off, saturation is 0. With it on, the value from Awake is restored, or
	 	// 0.5 if that value was 0 or below.
	 	saturation = Game.VHS_saturation ? (saturationSave > 0 ? saturationSave : 0.5f) : 0;

	 	// Saturation is updated even when there is no GUIsystem. Only the overlay toggling is
	 	// skipped.
	 	if(GUIsystem.Init == null) {
	 		return;
	 	}

	 	var movieOverlay = GUIsystem.Init.transform.Find("_movieOverlay");
		movieOverlay.GetComponent<UnityEngine.UI.RawImage>().enabled = Game.VHS_layer;
		movieOverlay.GetComponent<UnityEngine.Video.VideoPlayer>().enabled = Game.VHS_layer;
        
	 }

	//since the noise is a texture and they're treating it as constant, a good way around it was to use a variety of the same noise so it doesn't look the same all the time
	public void ShuffleNoise () {
		// The integer Random.Range excludes its maximum, so any index from 0 to Length-1 can be
		// picked.
		noiseText = _backupNoise[Random.Range (0, _backupNoise.Length)];
		SetTextures ();
	}

	//globalness is pretty hard to control with the renderImage stuff so we call an initial set, and then whenever we change the texture
	public void SetTextures() {
		_material.SetTexture ("_SecondaryTex", noiseText);
		_material.SetTexture ("_StaticTex", staticTextureMask[0]);
		_material.SetTexture ("_StaticMask", staticTextureMask[1]);
	}


	/**
	 * shades on the shader
	 * NOTE: ANYTHING UNDER STATIC WILL BE CHANGED WHEN THE STATIC IS BEING RENDERED. CHANGE THE REST OF THE VALUES BEFORE THIS. OTHERWISE THEY WILL NOT SHOW UP
	 */
	public void OnRenderImage (RenderTexture source, RenderTexture destination) {
		//set uniforms

		//time value
		_material.SetFloat ("_TIMEvalue", Time.realtimeSinceStartup);

		//for lessening the effect
		_material.SetFloat ("_Intensity", intensity);

		//for transparency
		_material.SetFloat ("_Alpha", alpha);

		//static magnetude for static effect
		_material.SetFloat ("_StaticMagnetude", staticMagnetude * 0.1f);

		_material.SetFloat ("_Saturation", saturation);



		/*		$$$$$$$$$$$$$$
				Static effect
				$$$$$$$$$$$$$$*/


		//new Y value for mask map
		float offsetMapY = scrollYMask ? _material.GetFloat ("_OffsetStaticY") + 0.0002f : staticMaskY;
		_material.SetFloat ("_OffsetStaticY", offsetMapY);


		//x
		_material.SetFloat ("_OffsetNoiseX", Random.Range (0.0f, 0.6f));

		//calculate noise offset
		float currentOffsetNoise = _material.GetFloat ("_OffsetNoiseY");
		// Random walk around the previous value. noiseMaxOffset.x must be below y, because a step
		// outside the open range (x, y) jumps to a random point inside it.
		float tempOffset = currentOffsetNoise + Random.Range (-noiseOffset, noiseOffset);


		if (noiseOffset > 0 && !disableChromaticAberration) {
			//if it is within the allowed range
			if (tempOffset > noiseMaxOffset.x && tempOffset < noiseMaxOffset.y) {
				_material.SetFloat ("_OffsetNoiseY", tempOffset);
			}
			//otherwise, just give it a random value between the two as a default
			else {
				_material.SetFloat ("_OffsetNoiseY", Random.Range (noiseMaxOffset.x, noiseMaxOffset.y));
			}
		}
		else {
			_material.SetFloat ("_OffsetNoiseY", 0);
		}


		//calculate position offset [see shader script for more details]
		//only update at random stints
		float offsetPositionY = _material.GetFloat ("_OffsetPosY");
		// The offset decays toward zero. Each frame it keeps a random share of its size, e.g. 0.4
		// becomes something between 0 and 0.4.
		if (offsetPositionY > 0) {
			_material.SetFloat ("_OffsetPosY", offsetPositionY - Random.Range (0.0f, offsetPositionY));

		}
		else if (offsetPositionY < 0) {
			_material.SetFloat ("_OffsetPosY", offsetPositionY + Random.Range (0.0f, -offsetPositionY));

		}
		//sporadically update it to new values. if it's zero its just gonna stay that way real quick
		else {
			// The integer range 0..199 gives a 1 in 200 chance per frame of a new offset between
			// -0.5 and 0.5.
			if (Random.Range (0, 200) == 1) {
				_material.SetFloat ("_OffsetPosY", Random.Range (-0.5f, 0.5f));
			}
		}




		//Color offset, we're gonna keep this small so just linearly interpolate
		float offsetColor = _material.GetFloat ("_OffsetColor");
		if (!disableChromaticAberration) {
			// Falls by 0.002 per frame. 0.05 takes 24 frames to drop to 0.0025 or below. From
			// there, each frame has a 1 in 400 chance of jumping back up.
			if (offsetColor > 0.0025f) {
				_material.SetFloat ("_OffsetColor", offsetColor - 0.002f);
			}
			else {
				if (Random.Range (0, 400) == 1) {
					_material.SetFloat ("_OffsetColor", Random.Range (0.003f, 0.05f));
				}
			}
		} else {
			_material.SetFloat("_OffsetColor", 0);
		}



		//distortion magnetude
		//this makes it so the "glitch" happens every now and then
		if (Random.Range (0, 100) == 1) {
			_material.SetFloat ("_OffsetDistortion", Random.Range (1f, 200f));
		}
		else {
			_material.SetFloat ("_OffsetDistortion", 2000);
		}

		//apply the shader to the effect
		Graphics.Blit (source, destination, _material);
	}


}
