/*
 * Empty component: its Start and Update methods contain no code.
 */
using UnityEngine;
using UnityEngine.UI;


public class Enemy2048 : MonoBehaviour
{

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
