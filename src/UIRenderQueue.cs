/*
 * Keeps the render queue of a particle system, trail, mesh or Spine mesh on this object in step
 * with NGUI panels, along with each renderer's sorting order, so effects draw in the right place
 * between UI layers. Start caches the renderer components and their material, and outside Spine
 * mode it also finds the nearest parent UIPanel. ChangeRenderQueue then applies values chosen by
 * renderQueueType, and OnEnable applies them again each time the object is re-enabled. In every
 * mode, a root panel set in the inspector takes precedence over the parent panel for sorting
 * order.
 */
using UnityEngine;

public class UIRenderQueue : MonoBehaviour
{
    public enum RenderQueueType
    {
        None,
        Default,
        Panel,
		Last,
        Spine,
    }
    /// <summary>
    /// Base queue used only in Default mode; renderPriority is added to it, so 3000 with priority 2
    /// gives 3002.
    /// </summary>
    public int renderQueue = 3000;
    /// <summary>
    /// Offset added both to the render queue and to the sorting order in every mode that sets them.
    /// </summary>
    public int renderPriority = 0;
    public bool isRenderQueue = true;
    public bool isAutoRemoveParticle = false;
    public RenderQueueType renderQueueType = RenderQueueType.Panel;

    /// <summary>
    /// Inspector-assigned panel whose sortingOrder overrides the parent panel's; Spine mode uses
    /// only this one.
    /// </summary>
    public UIPanel _RootPanel = null;

    UIPanel _panel = null;
    ParticleSystem _particleSystem = null;
    TrailRenderer trailrenderer = null;
    MeshRenderer meshRenderer = null;

    /// <summary>
    /// Material whose renderQueue is changed; when several renderer kinds are present, the last one
    /// read in Start wins, so a MeshRenderer beats a TrailRenderer, which beats the particle
    /// system's renderer.
    /// </summary>
    Material material_render = null;

    void Awake()
    {
    }

    void Start()
    {
        if (renderQueueType == RenderQueueType.Spine)
        {
            // Spine mode looks up no parent panel, so its sorting order depends on _RootPanel
            // alone.
            meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer != null)
                material_render = meshRenderer.material;
            ChangeRenderQueue();
        }
        else
        {
            _particleSystem = GetComponent<ParticleSystem>();
            if (_particleSystem != null)
            {
                // Reading Renderer.material gives this renderer its own material instance, so the
                // queue change does not touch other objects sharing the asset.
                material_render = _particleSystem.GetComponent<Renderer>().material;
            }

            trailrenderer = GetComponent<TrailRenderer>();
            if (trailrenderer != null)
            {
                material_render = trailrenderer.material;
            }
            meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                material_render = meshRenderer.material;
            }

            // Panel mode needs this panel and does nothing while no parent UIPanel exists.
            _panel = NGUITools.FindInParents<UIPanel>(gameObject);

            ChangeRenderQueue();
        }
    }

	void OnEnable ()
	{
        // Unity calls OnEnable before Start, so on first activation the cached fields are still
        // null and this call does nothing; Start applies the values, and later re-enables apply
        // them here.
        ChangeRenderQueue();

        // The particle system is also cached only in Start, so the replay happens on a re-enable,
        // not on the first enable.
        if( true == isAutoRemoveParticle )
        {
            if( null != _particleSystem )
            {
                _particleSystem.Play();
            }
        }
	}

	void OnDisable ()
	{
	}

	public void ChangeRenderQueue()
    {
        // None and Last match no branch and change nothing.
        if ( renderQueueType == RenderQueueType.Default )
        {
            Material PSMaterial = material_render;

            if ( null != _particleSystem || null != trailrenderer || null != meshRenderer )
            {
                if ( null != material_render )
                {
                    // Writes only when the value differs; with queue 3000 and priority 1 it sets
                    // 3001 once and leaves it alone on later calls.
                    if (material_render.renderQueue != renderQueue + renderPriority)
                        material_render.renderQueue = renderQueue + renderPriority;

					if ( null != _RootPanel) 
					{
						if ( null != meshRenderer )
							meshRenderer.sortingOrder = _RootPanel.sortingOrder + renderPriority;
						if( null != _particleSystem )
							_particleSystem.GetComponent<Renderer>().sortingOrder = _RootPanel.sortingOrder + renderPriority;
						if( null != trailrenderer )
							trailrenderer.sortingOrder = _RootPanel.sortingOrder + renderPriority; 
					} 
					else if ( null != _panel )
					{
						if ( null != meshRenderer )
							meshRenderer.sortingOrder = _panel.sortingOrder + renderPriority;
						if(null != _particleSystem)
							_particleSystem.GetComponent<Renderer>().sortingOrder = _panel.sortingOrder + renderPriority;
						if (null != trailrenderer)
							trailrenderer.sortingOrder = _panel.sortingOrder + renderPriority; 
					} 
                }
            }
        }
        else if (renderQueueType == RenderQueueType.Panel)
        {
            if ( null != _panel )
            {
                Material PSMaterial = material_render;

                if ( null != _particleSystem || null != trailrenderer || null != meshRenderer )
                {
                    if ( null != PSMaterial )
                    {
                        // Panel mode follows the parent panel: startingRenderQueue 3100 with
                        // priority 2 gives 3102, and nothing is set when no renderer component or
                        // material was found.
                        if ( PSMaterial.renderQueue != ( _panel.startingRenderQueue + renderPriority ) )
                            PSMaterial.renderQueue = _panel.startingRenderQueue + renderPriority;

						if ( null == _RootPanel )
						{
							if ( null != meshRenderer )
								meshRenderer.sortingOrder = _panel.sortingOrder + renderPriority;
							if ( null != _particleSystem )
								_particleSystem.GetComponent<Renderer>().sortingOrder = _panel.sortingOrder + renderPriority;
							if ( null != trailrenderer )
								trailrenderer.sortingOrder = _panel.sortingOrder + renderPriority;
						}
						else
						{
							if ( null != meshRenderer )
								meshRenderer.sortingOrder = _RootPanel.sortingOrder + renderPriority;
							if ( null != _particleSystem )
								_particleSystem.GetComponent<Renderer>().sortingOrder = _RootPanel.sortingOrder + renderPriority;
							if ( null != trailrenderer )
								trailrenderer.sortingOrder = _RootPanel.sortingOrder + renderPriority;
						}
                    }
                }
            }
        }
		else if( renderQueueType == RenderQueueType.Spine )
		{
			// Spine mode leaves the material's queue alone and sets only the sorting order, and
			// only when a root panel is assigned.
			if( null != meshRenderer && null != _RootPanel )
			{
				meshRenderer.sortingOrder = _RootPanel.sortingOrder + renderPriority;
			}
		}
    }
}
