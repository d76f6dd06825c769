using UnityEngine;

/// <summary>
/// The launcher's download window: a progress bar.
/// </summary>
public class F_DownLoad : MonoBehaviour
{
    private UISlider slider;

    public void InitUI()
    {
        slider = transform.Find("Slider").GetComponent<UISlider>();
    }

    public void ShowUI(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void SetValue(float value)
    {
        slider.value = value;
    }
}
