/*
 * Builds a reusable pool of number tiles and the empty 4×4 board. Start fills a queue with
 * inactive tile instances under a new child object, waits one frame, sizes and spawns the grid
 * cells, then calls d_compelStart, which must already be assigned. GetObject and RecycleObject
 * move tiles in and out of the queue, accepting only objects whose name equals the pool prefab's.
 * SaveScore writes both scores to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game2048
{
    public class _2048gameController : Singleton<_2048gameController>
    {
        [System.Serializable]
        public struct ObjectPoolConfig
        {
            public _2048number numPrefab;
            public int ammount;
        }

        public CompelStart d_compelStart;
        public ObjectPoolConfig objectPoolConfig;
        public Transform objectParentNode;
        public Queue<_2048number> objects;

        public GridLayoutGroup gamePanel;
        public Image cellPrefab;
        public int gameScale;
        public int gameNum;

        private IEnumerator Start()
        {
            gameScale = 4;
            gameNum = 2;

            objects = new Queue<_2048number>();
            GameObject objectPoolNode = new GameObject();
            objectPoolNode.name = objectPoolConfig.numPrefab.name + "s";
            objectPoolNode.transform.SetParent(transform);
            objectParentNode = objectPoolNode.transform;
            for (int i = 0; i < objectPoolConfig.ammount; i++)
            {
                _2048number objNumber = Instantiate(objectPoolConfig.numPrefab, objectPoolNode.transform);
                // Instantiate appends "(Clone)" to names. Resetting the name lets pooled tiles
                // pass the name checks in GetObject and RecycleObject.
                objNumber.name = objectPoolConfig.numPrefab.name;
                objNumber.gameObject.SetActive(false);
                objects.Enqueue(objNumber);
            }

            // Resumes on the next frame, so the cells and d_compelStart come one frame after the
            // pool is built.
            yield return null;
            CellCreator();
            d_compelStart();
        }

        public _2048number GetObject(_2048number _prefab)
        {
            if (_prefab.name == objectPoolConfig.numPrefab.name)
            {
                if (objects.Count > 0)
                {
                    _2048number objNumber = objects.Dequeue();
                    objNumber.transform.SetParent(null);
                    objNumber.gameObject.SetActive(true);
                    return objNumber;
                }
                else
                {
                    // The pool is empty, so a fresh instance is created, active and unparented.
                    return Instantiate(_prefab);
                }
            }
            // Any other prefab is not pooled and yields null.
            return null;
        }
        public void RecycleObject(_2048number _obj)
        {
            if (_obj.name == objectPoolConfig.numPrefab.name)
            {
                _obj.transform.SetParent(objectParentNode);
                _obj.gameObject.SetActive(false);
                objects.Enqueue(_obj);
            }
        }

        private void CellCreator()
        {
            // Subtracts the spacing between and around the cells from the panel width. For
            // example, width 500, spacing 10 and scale 4 gives 500 - 50 = 450 and a square cell of
            // 112.5.
            float width = (gamePanel.GetComponent<RectTransform>().rect.width) - gamePanel.spacing.x * (gameScale+1);
            
            gamePanel.cellSize = new Vector2(width / gameScale, width / gameScale);
            for (int i = 0; i < gameScale*gameScale; i++)
            {
                Image cell = Instantiate(cellPrefab, gamePanel.transform);
                cell.name = "cell" + i;
            }
        }
        public void SaveScore(int _durrScore,int _highScore)
        {
            PlayerPrefs.SetInt("durrScore", _durrScore);
            PlayerPrefs.SetInt("highScore", _highScore);
        }

    }
}
