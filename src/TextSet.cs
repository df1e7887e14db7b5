using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the Text on its GameObject. The Text's authored content, read on first use, is the format
/// SetText fills, e.g. "{0}/{1}".
/// </summary>
public class TextSet : MonoBehaviour
{
    private Text label;
    private string format;

    private Text Label
    {
        get
        {
            if (label == null)
            {
                label = GetComponent<Text>();
                format = label.text;
            }
            return label;
        }
    }

    public string text
    {
        set => Label.text = value;
    }

    public void SetText(params object[] args)
    {
        Label.text = string.Format(format, args);
    }
}
