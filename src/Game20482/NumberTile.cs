/*
 * Holds one board tile's value, shown in its Text, and its per-move bookkeeping.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game20482
{
    public class NumberTile : MonoBehaviour
    {
        /// <summary>
        /// targetIndex and targetNum are -1 when no move or merge is pending, and number -1 marks
        /// an absorbed tile.
        /// </summary>
        public struct NumInfo
        {
            public int index;
            public int number;
            public int targetIndex;
            public int targetNum;
        }

        public NumInfo numInfo;
        public Text numText;
        public void SetNum(int _num) {
            numInfo.number = _num;
            numText.text = numInfo.number.ToString();
        }
    }
}
