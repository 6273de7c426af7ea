/*
 * Menu-scene note type that adds nothing to AbstractNote.
 */
using UnityEngine;

public class MenuSceneNote : AbstractNote {
	
}
