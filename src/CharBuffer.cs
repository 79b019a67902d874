/*
 * Records A–Z and 0–9 key presses each frame into a rolling string of at most 32 characters for
 * other code to query with Contains. A successful match saves the string to prevBuffer and empties
 * it, so the same typed sequence cannot match twice.
 */
using UnityEngine;

public class CharBuffer : MonoBehaviour {
    const int size = 32;
    public string buffer;
    public string prevBuffer;

    void Update() {
        for (KeyCode kc = KeyCode.A; kc <= KeyCode.Z; kc++) {
            if (Input.GetKeyDown(kc)) {
                if (buffer.Length >= size) {
                    // Drops the oldest character before appending, so a full buffer stays at 32.
                    buffer = buffer.Substring(1, buffer.Length-1);
                }
                buffer += (char)((kc - KeyCode.A) + 'A');
            }
        }
        for (KeyCode kc = KeyCode.Alpha0; kc <= KeyCode.Alpha9; kc++) {
            if (Input.GetKeyDown(kc)) {
                if (buffer.Length >= size) {
                    buffer = buffer.Substring(1, buffer.Length - 1);
                }
                buffer += "" + (kc - KeyCode.Alpha0);
            }
        }
    }

    public bool Contains(string match) {
        // The query is upper-cased because letters are stored as capitals, so "abc" is checked as
        // "ABC".
        if (buffer.Contains(match.ToUpper())) {
            prevBuffer = buffer;
            buffer = "";
            return true;
        } else {
            return false;
        }
    }
}
