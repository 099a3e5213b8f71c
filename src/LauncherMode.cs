/*
 * Launcher modes Queue 0, Random 1 and RandomOneTime 2, so an unset field is Queue.
 */
using System;

public enum LauncherMode
{
	Queue,
	Random,
	RandomOneTime
}
