// Small replacement for the NGUI widgets that ControlScript reads and sets. Nothing is drawn:
// the example prints the active panels and their labels' text.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIPanel : MonoBehaviour
{
	public int depth;
}
