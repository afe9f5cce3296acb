/*
 * Empty subclass of LanguageFonts with no fields or methods.
 */
using UnityEngine;

public class LanguagesFontKR : LanguageFonts {

}
