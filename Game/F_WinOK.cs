using UnityEngine;

/// <summary>
/// The launcher's dialog: a text with OK and Cancel. Either button hides it and runs its action.
/// </summary>
public class F_WinOK : MonoBehaviour
{
    private UILabel labelInfo;
    private System.Action onOK;
    private System.Action onCancel;

    public void InitUI()
    {
        labelInfo = transform.Find("LabelInfo").GetComponent<UILabel>();
        UIEventListener.Get(transform.Find("BtnOK").gameObject).onClick = (go) => Close(onOK);
        UIEventListener.Get(transform.Find("BtnCancel").gameObject).onClick = (go) => Close(onCancel);
    }

    public void ShowUI(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void CheckUI(string info, System.Action ok, System.Action cancel)
    {
        labelInfo.text = info;
        onOK = ok;
        onCancel = cancel;
        ShowUI(true);
    }

    private void Close(System.Action action)
    {
        ShowUI(false);
        if (action != null)
        {
            action();
        }
    }
}
