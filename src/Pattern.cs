/*
 * Holds a table of regular-expression strings that describe words as they appear in text even when
 * letters are doubled, replaced by look-alike symbols or digits, or split by punctuation and
 * spaces. Each string is joined from letter groups and the shared separator class nld, once, when
 * the class is first initialized. Entries that begin with (^|\s) match only at the start of the
 * text or after whitespace, and that whitespace becomes part of the match; entries without it can
 * match inside a longer word. No matching happens here: both fields are public, writable static
 * state for other code to read.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using SimpleSQL;

using Newtonsoft.Json;

/// <summary>
/// Static, so the array and its strings are built a single time and shared by every reader; field
/// initializers run in the order written, which is what lets patt use nld. Neither field is
/// readonly, so any code can replace a single entry or the whole array, and every later reader sees
/// that change.
/// </summary>
public static class Pattern
{
    /// <summary>
    /// Matches exactly one character outside ASCII letters and digits: spaces, punctuation and @,
    /// but also Turkish letters such as ç, ğ, ş and ü, which therefore count as separators as well.
    /// Placed as nld* after a letter group, it lets any run of such characters sit between two
    /// letters, so in "a-.-b" the three characters between a and b are skipped. It has to stay
    /// above patt, since otherwise it would still be null when patt's strings are joined. patt
    /// copies its text at initialization, so assigning nld later leaves the patterns unchanged.
    /// </summary>
    public static string nld = "[^a-zA-Z0-9]";
    public static string[] patt =  {
                           "([aA@]+"+nld+"*){1,}([ğĞzZ]+"+nld+"*){1,}([ıiIİuUüÜ]*"+nld+"*){1,}([zZ]*"+nld+"*){1,}([ıiIİuUüÜ]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}("+nld+"*){1,}([aA@]+"+nld+"*){1,}([lL]){1,}\\S*",
                           "([aA@]+"+nld+"*){1,}([ğĞzZ]+"+nld+"*){1,}([ıiIİuUüÜ]*"+nld+"*){1,}([zZ]*"+nld+"*){1,}([ıiIİuUüÜ]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}("+nld+"*){1,}([vV]+"+nld+"*){1,}([eEiıIİ]+"+nld+"*){1,}([rR]){1,}\\S*",
                           "([aA@]+"+nld+"*){1,}([ğĞzZ]+"+nld+"*){1,}([ıiIİuUüÜ]*"+nld+"*){1,}([zZ]*"+nld+"*){1,}([ıiIİuUüÜ]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([aA@ıiIİ]+"+nld+"*){1,}("+nld+"*){1,}([sS]+"+nld+"*){1,}([1iıIİ]+"+nld+"*){1,}([cCçÇkKqQ]){1,}\\S*",
    //SIKIN
                           "(^|\\s)([sS]+"+nld+"*){1,}([1iİ]+"+nld+"*){1,}([kKqQ]){1,}\\S*",
	//AMCIKLAR
                           "([aA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([cCçÇ]+"+nld+"*){1,}([uUüÜıiIİ]+"+nld+"*){1,}([hHkKqQğĞ]){1,}\\S*",
                           "(^|\\s)([aA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([lL1]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]){1,}\\S*",
                           "([aA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([Ll]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([kKqQgĞ]){1,}\\S*",
	//AMI/AMİ
                           "(^|\\s)([hHaA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([ıI1iİuU]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([aAıIiİ@]){1,}\\S*",
	//AMINA
                           "(^|\\s)([hHaA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([ıI1uU]+"+nld+"*){1,}([nN]+"+nld+"*){1,}\\S*",
	//AMIN
                           "(^|\\s)([hHaA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([ıI1iİuU]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([dD@]){1,}\\S*",
	//AMINDA
                           "(^|\\s)([hHaA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([ıI1iİuU]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([dD@]){1,}([aA@]){1,}\\S*",
	//AMIN
                           "(^|\\s)([hHaA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([ıI1uU]+"+nld+"*){1,}([nN]){1,}\\S*/",
	//AMI
                           "(^|\\s)([hHaA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([ıI1iİuU]){1,}\\b",
	//AMK
                           "(^|\\s)([aA@]+"+nld+"*){1,}([mM]){1,}\\b",
                           "(^|\\s)([cCçÇ]+"+nld+"*){1,}([üÜ]+"+nld+"*){1,}([kKqQ]){1,}\\b",
	//PENIS
                           "([pP]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([iİ1lI]+"+nld+"*){1,}([sS]){1,}\\S*",
                           "([mM]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([l1L]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([fF]+"+nld+"*){1,}([Aa@]+"+nld+"*){1,}([tT]){1,}\\S*",
                           "(^|\\s)([oO]+"+nld+"*){1,}([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]){1,}\\S*",
	//ITOLU
                           "(^|\\s)([iIİı]+"+nld+"*){1,}([Tt]+"+nld+"*){1,}([oO0]+"+nld+"*){1,}([gĞğG]+"+nld+"*){1,}([lL1]+"+nld+"*){1,}([uU]){1,}\\b",

	//DÜRZÜ
                           "([dD]+"+nld+"*){1,}([uUüÜ]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([zZ]+"+nld+"*){1,}([üÜuU]){1,}\\S*",
	//HASTIR
                           "([hH]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([iIİı1]+"+nld+"*){1,}([rR]){1,}\\S*",
	//GÖTVEREN
                           "([gG]+"+nld+"*){1,}([öoÖO]+"+nld+"*){1,}([tT]+"+nld+"*){1,}("+nld+"*){1,}([vV]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([nN]){1,}\\S*",
   //GöTOğLU
                           "([gG]+"+nld+"*){1,}([öoÖO]+"+nld+"*){1,}([tT]+"+nld+"*){1,}("+nld+"*){1,}([oO]+"+nld+"*){1,}([gğGĞ]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([uUüÜ]){1,}\\S*",
	//GöTOĞLAN
                           "([gG]+"+nld+"*){1,}([öoÖO]+"+nld+"*){1,}([tT]+"+nld+"*){1,}("+nld+"*){1,}([oöOÖ]+"+nld+"*){1,}([gGğĞ]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([ıiIİ]){1,}\\S*",
	//GöTOLASI
                           "([gG]+"+nld+"*){1,}([öoÖO]+"+nld+"*){1,}([tT]+"+nld+"*){1,}("+nld+"*){1,}([lL]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([ıiIİ]){1,}\\S*",
	//GöT
                           "([gG]+"+nld+"*){1,}([o0Öö]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([kKqQhHğĞ]){1,}\\S*",
	//GöT
                           "([gG]+"+nld+"*){1,}([o0Öö]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([hH]*"+nld+"*){1,}([oOöÖ]+"+nld+"*){1,}([sSşŞ]){1,}\\S*",
	//GöT
                           "([gG]+"+nld+"*){1,}([öoÖO]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([hH]*"+nld+"*){1,}([uUüÜ]+"+nld+"*){1,}([nN]){1,}\\S*",
	//GöT
                           "([gG]+"+nld+"*){1,}([öoÖO]+"+nld+"*){1,}([tT]+"+nld+"*){2,}([eE]*"+nld+"*){1,}([nN]){1,}\\S*",
	//GöT L+öT
                           "(^|\\s)([gG]+"+nld+"*){1,}([o0Öö]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([hH]*"+nld+"*){1,}([uUüÜ]){1,}\\b",
	//GöT
                           "(^|\\s)([gG]+"+nld+"*){1,}([o0Öö]+"+nld+"*){1,}([tT]){1,}\\b",

	//DALYARAK
                           "([dD]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([kKqQgGğĞ]){1,}\\S*",
	//YARRAK
                           "([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]+"+nld+"*){2,}([aA@]+"+nld+"*){1,}([kKqQgGğĞhH]){1,}\\S*",
	//YARRAK
                           "(^|\\s)([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([kKqQgGğĞhH]){1,}\\S*",
	//YARRAM
                           "([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]+"+nld+"*){2,}([aA@]+"+nld+"*){1,}([mM]){1,}\\S*",
	//YAVSAK
                           "([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([vVwW]+"+nld+"*){1,}([sSşŞ]+"+nld+"*){1,}([hH]*"+nld+"*){1,}([aA@]+"+nld+"*){1,}([kKqQgGğĞ]){1,}\\S*",
	//KEHRANE
                           "([kK]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([hH]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([eE]){1,}\\S*",
	//DAŞAK
                           "([dDtT]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([sSşŞ]+"+nld+"*){1,}([hH]*"+nld+"*){1,}([aA@]+"+nld+"*){1,}([kKqQgGğĞ]){1,}\\S*",
	//TESİS/DEYUS
                           "([dDtT]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([sSşŞ]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([sSşŞ]){1,}\\S*",
	//ORUSPU
                           "([oOöÖ]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([oOöÖuUüÜ]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([bBpP]+"+nld+"*){1,}([uUüÜ]){1,}\\S*",
	//PUŞT
                           "([pP]+"+nld+"*){1,}([uU]+"+nld+"*){1,}([şŞ]+"+nld+"*){1,}([tT]){1,}\\S*",
	//İBNE
                           "([iİıI1]+"+nld+"*){1,}([bBpP]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([Ee]){1,}\\S*",
	//PEZEVENK
                           "([pP]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([zZ]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([vV]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([kK]){1,}\\S*",
	//PEZO
                           "([pP]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([zZ]+"+nld+"*){1,}([o0]){1,}\\S*",
	//DEYU
                           "([dDtT]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([yY]+"+nld+"*){1,}([uU]+"+nld+"*){1,}([sS]){1,}\\S*",
	//PIC
                           "([pP]+"+nld+"*){1,}([iİIı]+"+nld+"*){1,}([cCÇç]){1,}\\S*",
	//EBE
                           "(^|\\s)([eE]+"+nld+"*){1,}([bB]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([iıIİ]){1,}\\S*",
	//ANANI
                           "(^|\\s)([aA@]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([iıIİ]){1,}\\S*",
	//VAGI
                           "([vVwW]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([gGğĞjJ]+"+nld+"*){1,}([ıiIİjJ]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([aA@]){1,}\\S*",
	//KIÇ
                           "(^|\\s)([kK]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([çÇcC]){1,}\\S*",
	//FAHIŞE
                           "([fF]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([hH]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([sSşŞ]+"+nld+"*){1,}([eE]){1,}\\S*",
	//KALTAK
                           "([kK]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([kK]){1,}\\S*",
	//KAMIŞ
                           "([kK]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([sSşŞ]){1,}\\S*",
	//DAMARLI
                           "([dD]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([ıiIİ]){1,}\\S*",
	//YALAMIM
                           "(^|\\s)([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([mM]){1,}\\b",
	//YALARIM
                           "(^|\\s)([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]){1,}\\b",
	//YALA
                           "(^|\\s)([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([aA@]){1,}\\b",
	//SOKUCU
                           "([sS]+"+nld+"*){1,}([oO]+"+nld+"*){1,}([kKqQ]+"+nld+"*){1,}([uU]+"+nld+"*){1,}([cC]+"+nld+"*){1,}([uU]){1,}\\S*",
	//SOKARIM
                           "([sS]+"+nld+"*){1,}([oO]+"+nld+"*){1,}([kKqQ]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]+"+nld+"*)([ıIiİ]+"+nld+"*){1,}([mMzZ]){1,}\\S*",
	//DÖL
                           "([dD]+"+nld+"*){1,}([öÖ]+"+nld+"*){1,}([lL]){1,}\\S*",
	//ESOGLU
                           "([eE]+"+nld+"*){1,}([sSşŞ]+"+nld+"*){1,}([oOöÖ]+"+nld+"*){1,}([gGğĞ]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([uU]){1,}\\S*",
	//ESEK
                           "(^|\\s)([eE]+"+nld+"*){1,}([sSşŞ]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([kKqQ]){1,}\\b",
	//KÖYDÜĞÜM
                           "([kK]+"+nld+"*){1,}([oOöÖ]+"+nld+"*){1,}([yY]*"+nld+"*){1,}([dD]+"+nld+"*){1,}([uUüÜ]+"+nld+"*){1,}([gğGĞmM]+"+nld+"*){1,}([uUüÜ]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([uUüÜ]+"+nld+"*){1,}([nN]){1,}\\S*",
	//KÖYDÜĞÜM
                           "([kK]+"+nld+"*){1,}([oOöÖ]+"+nld+"*){1,}([yY]*"+nld+"*){1,}([dD]+"+nld+"*){1,}([uUüÜ]+"+nld+"*){1,}([gğGĞmM]+"+nld+"*){1,}([uUüÜ]+"+nld+"*){1,}([mM]){1,}\\S*",
	//KÖYDÜR
                           "([kK]+"+nld+"*){1,}([oOöÖ]+"+nld+"*){1,}([yY]*"+nld+"*){1,}([dD]+"+nld+"*){1,}([uUüÜ]+"+nld+"*){1,}([gğGĞmM]+"+nld+"*){1,}([uUüÜ]){1,}\\S*",
                           "(^|\\s)([kK]+"+nld+"*){1,}([o0]+"+nld+"*){1,}([yY]+"+nld+"*){1,}([uU]+"+nld+"*){1,}([cC]+"+nld+"*){1,}([uU]){1,}\\b",
                           "([kK]+"+nld+"*){1,}([o0]+"+nld+"*){1,}([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([ıiIİuUüÜ]+"+nld+"*){1,}([mMzZhHkK]+"+nld+"*){1,}\\S*",
                           "([kK]+"+nld+"*){1,}([oOöÖ]+"+nld+"*){1,}([yY]*"+nld+"*){1,}([dD]+"+nld+"*){1,}([uUüÜ]){1,}\\S*",
	//ATTIRIDIM
                           "([aA@]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([dD]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([gGğĞ]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([mM]){1,}\\S*",
	//MEMELER
                           "([mM]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([ıiIİ]){1,}\\S*",
	//HIYAR
                           "([hH]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([yY]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]){1,}\\S*",
	//KAPE
                           "([kK]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([hH]+"+nld+"*){1,}([pP]+"+nld+"*){1,}([eE]){1,}\\S*",
                           "([eE]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([mM]){1,}\\S*",
	//EMER/EMIR
                           "(^|\\s)([eE]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([rR]){1,}\\b",
	//EMI
                           "(^|\\s)([eE]+"+nld+"*){1,}([mM]){1,}\\b",
	//BOKI
                           "(^|\\s)([bB]+"+nld+"*){1,}([oO]+"+nld+"*){1,}([kKqQ]){1,}\\b",
	//İTI
                           "(^|\\s)([ıIiİ]+"+nld+"*){1,}([tT]){1,}\\b",
	//BOKUMA/BOKAT/BOKU
                           "([bB]+"+nld+"*){1,}([oO]+"+nld+"*){1,}([kKqQ]+"+nld+"*){1,}([hH]*"+nld+"*){1,}([aA@uU]){1,}\\S*",
	//ULAN
                           "(^|\\s)([uU]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([nN]){1,}\\b",
	//LAN
                           "(^|\\s)([lL]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([nN]){1,}\\b",
	//OC/OÇ
                           "(^|\\s)([oO]+"+nld+"*){1,}([çÇ]+"+nld+"*){1,}\\b",
	//PIPI/PİPİ/PIPI/PİPİ/P.İ.P.İ/PIPİ/PİPI/P1P1/P İ P İ/P*İ*P*İ
                           "([pP]+"+nld+"*){1,}([1ıiIİ]+"+nld+"*){1,}([pP]+"+nld+"*){1,}([1ıiIİ]){1,}\\S*",
	//HIRT
                           "([hH]+"+nld+"*){1,}([1ıiIİ]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([tT]){1,}\\S*",
	//SIC/SİÇ
                           "([sS]+"+nld+"*){1,}([1ıiIİ]+"+nld+"*){1,}([cCçÇ]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([rR]){1,}\\S*",
	//SIÇTIMIZ
                           "([sS]+"+nld+"*){1,}([1ıiIİ]+"+nld+"*){1,}([cCçÇ]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([ıiIİ]){1,}\\S*",
	//SIPERM
                           "([sS]+"+nld+"*){1,}([pP]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([mM]){1,}\\S*",
	//B.ENIM/BENIM/BENI
                           "([bB]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([ıiIİuUüÜ]+"+nld+"*){1,}([mM]+"+nld+"*){1,}([kK]+"+nld+"*){1,}([ıiIİuUüÜ]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([ıiIİuUüÜ]+"+nld+"*){1,}("+nld+"*){1,}([yY]+"+nld+"*){1,}([eE]){1,}\\S*",
                           "([sSşŞ]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([rR]+"+nld+"*){1,}([eE]+"+nld+"*){1,}([fF]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([ıiIİ1]+"+nld+"*){1,}([zZ]+"+nld+"*){1,}\\S*",
	//ŞALAKA
                           "([sSşŞ]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([aA@]+"+nld+"*){1,}([kKqQ]){1,}\\S*",
	//ASSOLE/A.SSOLE
                           "([aA@]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([hH]+"+nld+"*){1,}([oO]+"+nld+"*){1,}([lL]+"+nld+"*){1,}([eE]){1,}\\S*",
	//ASS/A.SS
                           "(^|\\s)([aA@]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([sS]){1,}\\b",
	//BITCH
                           "([bB]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([tT]+"+nld+"*){1,}([cC]+"+nld+"*){1,}([hH]){1,}\\S*",
	//PUSSY
                           "([pP]+"+nld+"*){1,}([uU]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([sS]+"+nld+"*){1,}([yY]){1,}\\S*",
	//CUNT
                           "([cC]+"+nld+"*){1,}([uU]+"+nld+"*){1,}([nN]+"+nld+"*){1,}([tT]){1,}\\S*",
	//COCK
                           "([cC]+"+nld+"*){1,}([oO]+"+nld+"*){1,}([cC]+"+nld+"*){1,}([kK]){1,}\\S*",
	//DICK
                           "([dD]+"+nld+"*){1,}([ıiIİ]+"+nld+"*){1,}([cC]+"+nld+"*){1,}([kK]){1,}\\S*",
	//FUCK
                           "([fFsS]+"+nld+"*){1,}([uU]+"+nld+"*){1,}([cC]+"+nld+"*){1,}([kK]){1,}\\S*"
    };
  



}
