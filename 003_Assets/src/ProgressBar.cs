/*
 * Fills the child Progress rect horizontally by a fraction of the bar's width, so 0.5 fills half,
 * and prints that fraction as a whole percentage in the child Text.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class ProgressBar : MonoBehaviour
{
    private float progressToWidth;
    private RectTransform progressRect;
    private Text text;

    private void Awake()
    {
        // The width is read once here, so later changes to the bar's size are not picked up.
        progressToWidth = GetComponent<RectTransform> ().rect.width;
        progressRect = transform.Find("Progress").GetComponent<RectTransform>();
        text = transform.Find("Text").GetComponent<Text>();
    }

    public void SetProgress(float progress)
    {
        progressRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, progress * progressToWidth);
        // The cast truncates, so 0.999 shows as 99%.
        text.text = String.Format("{0}%", (int)(progress * 100));
    }

    public void SetText(string txt)
    {
        text.text = txt;
    }
}
