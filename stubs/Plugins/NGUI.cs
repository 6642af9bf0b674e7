// Stand-in for NGUI: the widgets, button and tools that the game's scripts use. A UIButton runs the
// handler that NGUI's inspector points it at (a behaviour and its method) when it gets OnClick.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UI2DSprite : MonoBehaviour
{
	public float fillAmount = 1;
	public Color color = Color.white;
	public int height;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public Sprite normalSprite2D;
	public Color defaultColor = Color.white;

	// The click wiring set in the inspector: the behaviour and the method it runs.
	public MonoBehaviour Target;
	public string Method;

	void OnClick()
	{
		if (!Target) return;
		var previous = current;
		current = this;
		Target.gameObject.SendMessage(Method);
		current = previous;
	}
}

public static class NGUITools
{
	public static float soundVolume;

	public static void AddWidgetCollider(GameObject go)
	{
		if (!go.GetComponent<Collider>()) go.AddComponent<Collider>();
	}
}
