/*
 * Runs once at start: reads every weapon joined with its type through the assigned
 * SimpleSQLManager, writes one line per weapon into a GUIText, then appends the name of the first
 * weapon whose ID is above 4.
 */
using UnityEngine;
using SimpleSQL;

public class SimpleTable : MonoBehaviour
{
	public SimpleSQLManager dbManager;
	public GUIText outputText;
	
	void Start()
	{
		// The description is aliased to WeaponTypeDescription so the result's column names match
		// the Weapon class.
		SimpleDataTable result = dbManager.QueryGeneric(
			@"SELECT W.WeaponID, W.WeaponName, W.Damage, W.Cost, W.Weight, W.WeaponTypeID, 
			T.Description AS WeaponTypeDescription 
			FROM Weapon W JOIN WeaponType T ON W.WeaponTypeID = T.WeaponTypeID
			ORDER BY W.WeaponID 
			");	
		
		// Simple display
		outputText.text = "Weapons\n\n";
		int i =0;
		foreach(SimpleDataRow row in result.rows)
		{

			// Positional and named lookups mix here: by the SELECT order, index 1 is WeaponName, 3
			// is Cost and 6 is the type description.
			outputText.text += "Name: '" + row[1].ToString() + "' Damage:" + row["Damage"].ToString() + 
				" Cost:" + row[3].ToString() + " Weight:" + row["Weight"].ToString()+ " Type:"+row[6] + "\n";
			i++;
		}
		
		outputText.text += "\nFirst record where the WeaponID > 4: ";
		try
		{
			// With no matching row, rows[0] throws and the catch prints the fallback.
			outputText.text += dbManager.QueryGeneric("SELECT WeaponName FROM Weapon WHERE WeaponID > 4").rows[0][0].ToString() + "\n";
		}
		catch
		{
			outputText.text += "No record found\n";
		}
	}
}
