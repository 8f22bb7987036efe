/*
 * Sets this object's Text to the translation of TranslationKey at Start, or on each Translate
 * call, once Managers.TranslateManager is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslateTextController : MonoBehaviour
{
	public string TranslationKey;

    void Start()
    {
        Translate();
    }

    public void Translate()
    {
        GetComponent<Text>().text = Managers.TranslateManager.getTranslation(TranslationKey);
    }
}
