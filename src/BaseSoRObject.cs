/*
 * An empty MonoBehaviour base class with no members of its own.
 */
using UnityEngine;

namespace GalriVo.Inverse
{
	public class BaseSoRObject : MonoBehaviour
	{
	}
}
