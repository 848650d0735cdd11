using UnityEngine;

///<summary>Defines a layer, i.e. a child of ScriptSceneController that holds all interactive objects.</summary>

public class ScriptLayer : Switchable 
{
	///<summary>If true, the layer will be eliminated from GameState.layerTransparencies.</summary>
	public bool transparent = true;
	[HideInInspector]
	///<summary>Size of the layers in mesh.</summary>
	public float size = 20.0f;
	///<summary>Actual bounds of the mesh.</summary>
	private Bounds _bnd;
	///<summary>Self explanatory, actually. So, now it's the last color the renderer bared.</summary>
	private Color[] _clr;
	public Texture2D layerTexture;
	private MeshFilter _mf;

	private void Awake()
	{
		_mf = gameObject.GetComponent<MeshFilter>();
		if (_mf == null)
		{
			print (name + " : Layer has no meshfilter!");
			return;
		}
		if (gameObject.GetComponent<Renderer>()==null)
		{
			print (name + " : Layer has no renderer!");
			return;
		}
		_bnd = _mf.sharedMesh.bounds;
	}

	public override bool EnableElement (bool bEnable)
	{
		ObjectActivationUtils.SetActive(gameObject, bEnable);
		return true;
	}
	///<returns>Layer bounds.</returns>
	public Bounds GetBounds()
	{
		return _bnd;
	}
	///<summary>Save the colors of this renderer.</summary>
	public void SaveColors()
	{
		Material[] mats = GetComponent<Renderer>().sharedMaterials;
		if (_clr == null)
		{
			_clr = new Color[mats.Length];
		}
		for (int i = 0; i < _clr.Length; ++i)
		{
			_clr[i] = mats[i].color;
		}
	}
	///<summary>Restore old colors of the layer's renderer.</summary>
	public void RestoreColors()
	{
		if (_clr != null)
		{
			for (int i = 0; i < _clr.Length; ++i)
			{
				GetComponent<Renderer>().materials[i].color = _clr[i];
			}
		}
	}
	///<summary>Set renderer alpha.</summary>
	public void SetAlpha(float a)
	{
		for (int i = 0; i < GetComponent<Renderer>().materials.Length; ++i)
		{
			Color c = GetComponent<Renderer>().materials[i].color;
			c.a = a;
			GetComponent<Renderer>().materials[i].color = c;
		}
	}	
}
