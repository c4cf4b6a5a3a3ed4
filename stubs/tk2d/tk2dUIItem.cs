// Stand-in for 2D Toolkit's tk2dUIItem: marks a button object; the host taps it by sending its
// handler method, with the item, to the popup.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour { }
