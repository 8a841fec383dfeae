/*
 * Empty abstract MonoBehaviour base type with no members of its own.
 */
using UnityEngine;

public abstract class BaseController : MonoBehaviour
{
}
