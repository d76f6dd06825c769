// Stand-in for NGUI, the game's UI library: the widgets that the launcher sets, holding their values
// and drawing nothing. A host's click on a widget calls UIEventListener.Get(widget).onClick(widget).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    void Awake() { list.Add(this); }
    void OnDestroy() { list.Remove(this); }
}

public class UIPanel : MonoBehaviour { }

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : (UIEventListener)go.AddComponent(typeof(UIEventListener));
    }
}
