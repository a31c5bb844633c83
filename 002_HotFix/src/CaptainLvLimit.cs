/*
 * Plain data record pairing a captain level with an unlock flag and a description.
 */
using UnityEngine;

public class CaptainLvLimit
{
    public int lv;

    public bool lvUpUnLimit;

    public string desc;
}
