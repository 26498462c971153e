/*
 * Simple data holders for commentary: a display result with text, colours and a flashing flag, and
 * two entries that pair flags and a mask with either one key and its text or a list of keys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace cyberio
{
    public class cCommentaryRes
    {
        public string text;
        public Color32[] colours;
        public bool flashing;
    }

    public class cEditCommentary
    {
        public int flags, mask;
        public string key, text;
        public cEditCommentary(int flags, int mask, string key, string text)
        {
            this.flags = flags;
            this.mask = mask;
            this.key = key;
            this.text = text;
        }
    }

    public class cNewComm
    {
        public int flags;
        public int mask;
        public List<string> keys;

        public cNewComm(int flags, int mask, List<string> keys)
        {
            this.flags = flags;
            this.mask = mask;
            // The caller's list itself is stored, so later changes to that list appear here.
            this.keys = keys;
        }
    }
}
