/*
 * Empty LanguageFonts subclass; all behaviour comes from the base class.
 */
using UnityEngine;

public class LanguagesFontEN : LanguageFonts {

}
