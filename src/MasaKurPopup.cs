/*
 * Lets the player step through four option lists with left and right buttons and sends the chosen
 * indexes when Kur is called. The selected indexes and their labels are static, so a choice
 * carries over to later instances of the popup. Start, GetOptions and both button handlers build
 * them on first use. Kur closes the popup and passes the four indexes to
 * SocketController.SendMasaKur.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MasaKurPopup : Popup {


	/// <summary>
	/// One selected index per option list, all zero at first, so each list starts on its first
	/// label.
	/// </summary>
	static int[] optionsIndexes;
	static List<string>[] optionsStrings;

	public Text[] optionsTexts;


	// Use this for initialization
	void Start () {
		if (optionsIndexes == null) {
			SetDefaultOptions ();
		}

		for (int i = 0; i < 4; i++) {
			// Expects optionsTexts to hold at least four labels, one for each option list.
			optionsTexts [i].text = optionsStrings [i] [optionsIndexes [i]];
		}
	}

	public static int[] GetOptions() {
		if (optionsIndexes == null) {
			SetDefaultOptions ();
		}
		return optionsIndexes;
	}

	private static void SetDefaultOptions() {
		optionsIndexes = new int[4];
		optionsStrings = new List<string> [4];
		optionsStrings [0] = new List<string> () {"El sayısı: 2","El sayısı: 5","El sayısı: 7","El sayısı: 11","El sayısı: 15", "El sayısı: 21"};
		optionsStrings [1] = new List<string> () {"Açık","Özel","Korumalı"};
		optionsStrings [2] = new List<string> () {"Göstergeli","Göstergesiz"};
		optionsStrings [3] = new List<string> () {"Eşsiz","Eşli"};
	}

	// Update is called once per frame
	public override void Update () {
		base.Update ();
	}


	public void OnLeftOptionButtonClicked(int optionIndex) {
		if (optionsIndexes == null) {
			SetDefaultOptions ();
		}

		int val = optionsIndexes [optionIndex];
		val--;
		// Wraps around: from index 0, left moves to the last label, e.g. index 2 in the
		// three-entry second list.
		if (val < 0) {
			val = optionsStrings [optionIndex].Count - 1;
		}
		optionsTexts [optionIndex].text = optionsStrings [optionIndex] [val];
		optionsIndexes [optionIndex] = val;
	}

	public void OnRightOptionButtonClicked(int optionIndex) {
		if (optionsIndexes == null) {
			SetDefaultOptions ();
		}
		int val = optionsIndexes [optionIndex];
		val++;
		// Stepping past the last label wraps back to index 0.
		if (val >= optionsStrings [optionIndex].Count) {
			val = 0;
		}
		optionsTexts [optionIndex].text = optionsStrings [optionIndex] [val];
		optionsIndexes [optionIndex] = val;
	}

	public void Kur() {
		Close();
		int[] options = GetOptions();
		// The privacy list starts at 0 (Açık), the table type at 1 (PUBLIC).
		SocketController.getInstance().SendMasaKur(false, new int[] { options[0], options[1] + 1, options[2], options[3] });
	}



}
