/*
 * Stores scene render settings in the inspector and applies them in play mode when the scene
 * loads. Awake passes the rim light color to cBattleView, re-resolves the shaders of every
 * renderer's shared material, and writes the stored fog, ambient, skybox, halo and flare values
 * into RenderSettings. Start then destroys the object, so it lives for one frame. In the editor,
 * SetupScene collects the shared materials and SetupRenderSettings captures the current
 * RenderSettings into the fields; each reports whether anything changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class cSceneLoadManager : MonoBehaviour {

	public List<Material> Materials;
	public Color RimLightColor;

	// render setting.
	public bool Fog;
	public Color FogColor;
	public FogMode FogMode;
	public float FogDensity = 0f;
	public float LinearFogStart = 0.0f;
	public float LinearFogEnd;
	public Color AmbientLight;	
	public Material SkyBoxMat;
	public float HaloStregnth;
	public float FlareStrength;
	public float FlareFadeSpeed;


	// Use this for initialization
	void Awake () 
	{
		// Both Awake and Start skip edit mode, so the component is not applied or destroyed while
		// the scene is being edited.
		if (!Application.isPlaying)
			return;
		
		cBattleView.RimLightColor = RimLightColor;
		ReloadShaders();
		RestoreRenderSettings();

	}

	void Start()
	{
		if (!Application.isPlaying)
			return;
		
		Destroy(this.gameObject);
	}

	public void ReloadShaders()
	{
		// 리로드 될 경우에 모든 representer의 shader를 다시 잡음.
		Renderer[] renderer  = GameObject.FindObjectsOfType(typeof(Renderer)) as Renderer[];
		for(int i = 0; i < renderer.Length; ++i)
		{
			setShader(renderer[i].sharedMaterial);
		}
	}

	public void ReloadMaterials()
	{
		if (Materials == null)
			return;

		for (int i = 0; i < Materials.Count; ++i)
			setShader(Materials[i]);		
	}
	
	/// <summary>
	/// Looks up a shader by the material's current shader name and assigns it back. When the lookup
	/// fails, the material keeps its old shader. Because these are shared materials, every renderer
	/// using one is affected.
	/// </summary>
	private void setShader(Material mat)
	{
		if (mat == null)
			return;
		
		string oldShaderName = mat.shader.name;
		
		Shader newShader = Shader.Find(oldShaderName);
		if (newShader != null)
		{
			mat.shader = newShader;
		}
	}

	[ContextMenu("Setup")]
	public bool SetupScene()
	{
		if (Materials == null)
			Materials = new List<Material> ();

		Renderer[] renderer  = GameObject.FindObjectsOfType(typeof(Renderer)) as Renderer[];
		int cnt = 0;
		for(int i = 0; i < renderer.Length; ++i)
		{
			if (renderer[i] != null && renderer[i].sharedMaterial != null)
				++cnt;
		}

		// Change detection compares counts only: a different set of materials of the same size
		// leaves the list unchanged and returns false.
		int nowCnt = Materials.Count;
		if (cnt == nowCnt)
			return false;

		Materials.Clear();
		for(int i = 0; i < renderer.Length; ++i)
		{
			// A material used by several renderers is added once for each renderer.
			if (renderer[i].sharedMaterial != null)
				Materials.Add(renderer[i].sharedMaterial);
		}
		return true;
	}

	public bool SetupRenderSettings()
	{
		// Each field is compared before it is overwritten, so the return value reports whether any
		// stored value differed from the live settings.
		bool isChanged = false;
		isChanged |= Fog != RenderSettings.fog;
		isChanged |= FogColor != RenderSettings.fogColor;
		isChanged |= FogMode != RenderSettings.fogMode;
		isChanged |= FogDensity != RenderSettings.fogDensity;
		isChanged |= LinearFogStart != RenderSettings.fogStartDistance;
        isChanged |= LinearFogEnd != RenderSettings.fogEndDistance;
		isChanged |= AmbientLight != RenderSettings.ambientLight;
		isChanged |= SkyBoxMat != RenderSettings.skybox;
		isChanged |= HaloStregnth != RenderSettings.haloStrength;
		isChanged |= FlareStrength != RenderSettings.flareStrength;
		isChanged |= FlareFadeSpeed != RenderSettings.flareFadeSpeed;

		// changing setting
		Fog = RenderSettings.fog;
		FogColor = RenderSettings.fogColor;
		FogMode = RenderSettings.fogMode;
		FogDensity = RenderSettings.fogDensity;
		LinearFogStart = RenderSettings.fogStartDistance;
		LinearFogEnd = RenderSettings.fogEndDistance;
		AmbientLight = RenderSettings.ambientLight;
		SkyBoxMat = RenderSettings.skybox;
		HaloStregnth = RenderSettings.haloStrength;
		FlareStrength = RenderSettings.flareStrength;
		FlareFadeSpeed = RenderSettings.flareFadeSpeed;

		return isChanged;
	}

	public void RestoreRenderSettings()
	{
        // The reverse of SetupRenderSettings: writes every stored field back into RenderSettings.
        RenderSettings.fog = Fog;
        RenderSettings.fogColor = FogColor;
        RenderSettings.fogMode = FogMode;
        RenderSettings.fogDensity = FogDensity;
        RenderSettings.fogStartDistance = LinearFogStart ;
        RenderSettings.fogEndDistance = LinearFogEnd ;
        RenderSettings.ambientLight = AmbientLight;
        RenderSettings.skybox = SkyBoxMat;
        RenderSettings.haloStrength = HaloStregnth;
        RenderSettings.flareStrength = FlareStrength;
        RenderSettings.flareFadeSpeed = FlareFadeSpeed;
	}
	
}
