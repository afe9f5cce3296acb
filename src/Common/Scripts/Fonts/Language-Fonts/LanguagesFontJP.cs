/*
 * Adds no members to LanguageFonts; behaviour is entirely the base class's.
 */
using UnityEngine;

public class LanguagesFontJP : LanguageFonts {

}
