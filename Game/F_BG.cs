/*
 * Looks up the info label and the button once in InitUI, which must run before SetInfo or ShowBT;
 * the button stays hidden until ShowBT shows it with a text and an action.
 */
using UnityEngine;

/// <summary>
/// The launcher's background window: the info line and one button.
/// </summary>
public class F_BG : MonoBehaviour
{
    private UILabel labelInfo;
    private GameObject button;
    private UILabel buttonLabel;
    private System.Action onClick;

    public void InitUI()
    {
        labelInfo = transform.Find("LabelInfo").GetComponent<UILabel>();
        button = transform.Find("Button").gameObject;
        buttonLabel = transform.Find("Button/Label").GetComponent<UILabel>();
        // Bound once and reads onClick only at click time, so ShowBT can swap the action without
        // rebinding, and a null action makes the click do nothing.
        UIEventListener.Get(button).onClick = (go) =>
        {
            if (onClick != null)
            {
                onClick();
            }
        };
        button.SetActive(false);
    }

    public void ShowUI(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void SetInfo(string info)
    {
        labelInfo.text = info;
    }

    public void ShowBT(bool isShow, string text, System.Action click)
    {
        button.SetActive(isShow);
        buttonLabel.text = text;
        onClick = click;
    }
}
