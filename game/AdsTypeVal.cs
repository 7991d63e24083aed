/*
 * Pairs an ad type with an integer value as one serializable record.
 */
using System;
using UnityEngine;

[Serializable]
class AdsTypeVal {
    public AdsType type;
    public int val;

    public AdsTypeVal( AdsType _type, int _val ) {
        type = _type;
        val = _val;
    }
}
