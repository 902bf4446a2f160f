/*
 * Declares SoundSE as a class with no members or behavior.
 */
using UnityEngine;

public class SoundSE {

}
