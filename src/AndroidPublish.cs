/*
 * Names the Android store builds can target; GooglePlay has value zero.
 */
using UnityEngine;

public enum AndroidPublish
{
	GooglePlay,
	Tstore,
}
