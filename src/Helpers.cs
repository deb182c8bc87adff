/*
 * Formats numbers for display and builds an artefact's description text with its placeholders
 * filled in.
 */
using System;
using System.Text;
using UnityEngine;

public static class Helpers
{
    public static string NumberToString(int number)
    {
        // The "n0" format rounds to a whole number and adds the current culture's group
        // separators, e.g. 90000 gives "90,000" under an English culture.
        string res = number.ToString("n0");
        if (res == "00")
        {
            res = "0";
        }
        return res;
    }

    public static string NumberToString(float number, int _noOfDecimals)
    {
        string res = String.Empty;
        // 0 and 1 select that many decimals; any other value, negatives included, gives two, e.g.
        // 12.345 with 1 gives "12.3".
        switch (_noOfDecimals)
        {
            case 0:
                res = number.ToString("0");
                break;

            case 1:
                res = number.ToString("0.0");
                break;

            default:
                res = number.ToString("0.00");
                break;
        }

        if (res == "00")
        {
            res = "0";
        }
        return res;
    }


    public static string ArtefactDescription(Artefact _artefact)
    {
        if (_artefact != null)
        {
            int weaponBonus = 0;
            // selectedChar and stored weapon ids are both 1-based, hence the two subtractions.
            int actualWeapon = Globals.playerStats.equippedWeapon[Globals.playerStats.selectedChar - 1];
            Equipment weapon = EquipmentManager.instance.equipment[actualWeapon - 1];
            if (weapon != null)
            {
                if (_artefact.weaponBonus)
                {
                    weaponBonus = EquipmentManager.instance.BonusToArtefacts(weapon);
                }
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(_artefact.description);
            stringBuilder.Replace("%probab%", Helpers.NumberToString(_artefact.probability, 1) + "%");
            // The shown strength excludes the weapon bonus, which is appended on its own green
            // line; e.g. strength 12 with bonus 3 shows 9 and "spell bonus +3".
            stringBuilder.Replace("%strength%", Helpers.NumberToString(_artefact.strength - weaponBonus));

            if (weaponBonus > 0f && _artefact.weaponBonus)
            {
                stringBuilder.Append("\n<color=#0f0>spell bonus +");
                stringBuilder.Append(Helpers.NumberToString(weaponBonus));
                stringBuilder.Append("</color>");
            }
            
            return stringBuilder.ToString();
        }
        else
        {
            return "Congratulations, you found a new artefact!";
        }
    }
}
