/*
 * Builds the board's scene objects and hands control to GameModel. Start fixes a 4 × 4 board with
 * base value 2 and fills a queue of inactive NumberTile copies under a new child node. After one
 * frame it creates the grid cells and calls d_compelStart, which GameModel assigns in its own
 * Start. GetObject and RecycleObject lend tiles and take them back, matching them by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game20482
{
    public class GameController : Singleton<GameController>
    {
        public CompelStart d_compelStart;

        [System.Serializable]
        public struct ObjectPoolConfig
        {
            public NumberTile numPrefab;
            public int ammount;
        }

        public ObjectPoolConfig objectPoolConfig;
        public Transform objectParentNode;
        public Queue<NumberTile> objects;

        public GridLayoutGroup gamePanel;
        public Image cellPrefab;
        public int gameScale;
        public int gameNum;

        IEnumerator Start() {
            // These values override anything set in the Inspector, and GameModel copies both in
            // CompelStart.
            gameScale = 4;
            gameNum = 2;
            objects = new Queue<NumberTile>();
            GameObject objectPoolNode = new GameObject();
            objectPoolNode.name = objectPoolConfig.numPrefab.name + "s";
            objectPoolNode.transform.SetParent(transform);
            objectParentNode = objectPoolNode.transform;
            for (int i = 0; i < objectPoolConfig.ammount; i++)
            {
                NumberTile objNumber = Instantiate(objectPoolConfig.numPrefab, objectPoolNode.transform);
                objNumber.name = objectPoolConfig.numPrefab.name;
                objNumber.gameObject.SetActive(false);
                objects.Enqueue(objNumber);
            }
            // The one-frame wait lets every other component's Start run first, so d_compelStart is
            // already assigned when it is called below.
            yield return null;
            CellCreator();
            d_compelStart();
        }

        public NumberTile GetObject(NumberTile _prefab)
        {
            // Only the configured prefab is pooled, compared by name, and any other prefab yields
            // null. An empty queue creates a fresh instance instead of failing.
            if (_prefab.name == objectPoolConfig.numPrefab.name)
            {
                if (objects.Count > 0)
                {
                    NumberTile objNumber = objects.Dequeue();
                    objNumber.transform.SetParent(null);
                    objNumber.gameObject.SetActive(true);
                    return objNumber;
                }
                else
                    return Instantiate(_prefab);
            }
            return null;
        }


        public void RecycleObject(NumberTile _obj)
        {
            // Objects with any other name are neither pooled nor deactivated, which is why
            // GameModel renames tiles back before recycling them.
            if (_obj.name == objectPoolConfig.numPrefab.name)
            {
                _obj.transform.SetParent(objectParentNode);
                _obj.gameObject.SetActive(false);
                objects.Enqueue(_obj);
            }
        }

        void CellCreator() {
            // Fits gameScale cells and gameScale + 1 gaps into the panel width. For example, width
            // 400 and spacing 10 give (400 - 50) / 4 = 87.5 per square cell.
            float width = (gamePanel.GetComponent<RectTransform>().rect.width - gamePanel.spacing.x * (gameScale + 1)) / gameScale;
            gamePanel.cellSize = new Vector2(width, width);
            for (int i = 0; i < gameScale * gameScale; i++)
            {
                Image cell = Instantiate(cellPrefab, gamePanel.transform);
                cell.name = "cell" + i;
            }
        }
        public void SaveScore(int _durrScore, int _highScore) {
            PlayerPrefs.SetInt("durrScore", _durrScore);
            PlayerPrefs.SetInt("highScore", _highScore);
        }
    }
}
