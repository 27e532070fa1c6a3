/*
 * Component that keeps an inspector array of language pack assets.
 */
using UnityEngine;

public class ScriptableObjectLanguageLoad : MonoBehaviour
{
    public ScriptableObjectLanguage [] lng;
}
