/*
 * Appends strings to, or empties, the Text component that Awake fetches from the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppendText : MonoBehaviour
{
    Text uiText;

    private void Awake() {
        uiText = GetComponent<Text>();
    }

    public void Append(string text) {
        uiText.text += text;
    }

    public void Clear() {
        uiText.text = "";
    }
}
