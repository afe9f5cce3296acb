/*
 * Empty subclass of LanguageFonts; it adds nothing to the base.
 */
using UnityEngine;

public class LanguagesFontCN : LanguageFonts {

}
