/*
 * Adds nothing to UIBase; the pop-up dialog classes derive from it.
 */
using UnityEngine;

public class PopWinUIBase : UIBase
{
}
