/*
 * Subclass of LanguageFonts with no members of its own.
 */
using UnityEngine;

public class LanguagesFontDE : LanguageFonts {

}
