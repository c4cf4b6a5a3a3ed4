// Stand-in for 2D Toolkit's toggle controls: tk2dUIToggleButton (on or off) and tk2dUIToggleButtonGroup
// (which of its buttons is selected).
using UnityEngine;

public class tk2dUIToggleButton : MonoBehaviour
{
	public bool IsOn { get; set; }
}

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	public int SelectedIndex { get; set; }
}
