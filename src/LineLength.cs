/*
 * Holds the length of one drawn stroke, written by DrawController and read by ObstacleController.
 */
using UnityEngine;

public class LineLength : MonoBehaviour
{
    public float length;  
}
