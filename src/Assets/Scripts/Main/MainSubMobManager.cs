/*
 * Declares an empty MonoBehaviour component that holds no fields or logic.
 */
using UnityEngine;

public class MainSubMobManager : MonoBehaviour
{
}
