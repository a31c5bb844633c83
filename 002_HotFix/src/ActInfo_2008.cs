/*
 * Adds no members; it keeps ActivityInfo's behaviour and reads no avalue of its own.
 */
using UnityEngine;
public class ActInfo_2008 : ActivityInfo
{
}
