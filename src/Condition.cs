/*
 * Step conditions that SubQuest.ParseCondition maps from "get", "update" and "none".
 */
using UnityEngine;

public enum Condition : int
{
	eGET,
	eUDT,
	eNONE,
}
