/*
 * Holds two string code constants for captain grade-up limit kinds.
 */
using UnityEngine;

public class CaptainGradeUpLimitType
{
    public const string LimitSelf = "100";
    public const string LimitAll = "200";
}
