/*
 * Holds one tile's number and board data. SetNum updates the stored number and its label together
 * so they stay in step.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game2048
{
    public class _2048number : MonoBehaviour
    {
        public struct NumInfo
        {
            public int index;
            public int number;
            public int targetIndex;
            public int targetNum;
        }
        public NumInfo numInfo;
        public Text numText;

        public void SetNum(int _num)
        {
            numInfo.number = _num;
            numText.text = numInfo.number.ToString();
        }
    }

}
