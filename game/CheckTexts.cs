/*
 * Steps a numbered text through min to max, wrapping at either end. After each step it asks other
 * components on the object to retranslate and rebreak the text.
 */
using UnityEngine;

public class CheckTexts : MonoBehaviour
{
    public string text;
    private int current;
    public int min = 1;
    public int max = 37;

    void Start()
    {
        current = min;
    }

    void Next()
    {
        current++;
        // With min 1 and max 37, Next from 37 goes to 38 and wraps to 1.
        if (current > max)
        {
            current = min;
        }
        Replace();
    }

    void Previous()
    {
        current--;
        if (current < min)
        {
            current = max;
        }
        Replace();
    }

    void Replace()
    {
        GetComponent<TextMesh>().text = text + current;
        gameObject.SendMessage("TranslateFromStart");
        gameObject.SendMessage("BreakNow");
    }
}
