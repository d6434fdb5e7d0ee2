/*
 * Holds the mats and tatooTextures arrays; it has no behaviour of its own.
 */
using UnityEngine;

public class CharacterEditor : MonoBehaviour
{
	public Material[] mats;
	public Texture[] tatooTextures;
}
