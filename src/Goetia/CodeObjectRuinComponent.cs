/*
 * Holds a code built as a toggle set. updateCode removes the first occurrence of a piece if it is
 * already present, and otherwise appends it. When the appended result equals finalCode, it
 * triggers the object named enigmaName. Example with finalCode "AB": entering A, A, A, B gives
 * "AB" and triggers.
 */
using UnityEngine;

namespace Goetia
{
public class CodeObjectRuinComponent : MonoBehaviour {

    public string finalCode;
    public string enigmaName;
    public string currentCode;

    public virtual void updateCode(string code)
    {
        if (currentCode.Contains(code))
        {
            {
                int index = currentCode.IndexOf(code);
                currentCode=currentCode.Remove(index, code.Length);
            }
        }
        else
        {
            currentCode += code;
            if (currentCode == finalCode)
            {
                GameObject.Find(enigmaName).GetComponent<EnigmaComponent>().activTrigg();
            }
        }
    }
}
}
