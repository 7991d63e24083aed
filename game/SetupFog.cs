/*
 * Writes this object's fog settings into global shader properties, so any shader reading them
 * picks them up. The values are written in Awake when onAwake is set, and in Start otherwise.
 */
using System;
using UnityEngine;

[Serializable]
public class SetupFog : MonoBehaviour
{
    public Color fogColor = Color.white;
    public float fogBase = -10;
    public float fogHeight = 1;
    public Texture fogTexture;
    public float fogUVMul = 1f;
    public bool onAwake;

    public virtual void Awake()
    {
        if (onAwake)
            Setup();
    }

    public virtual void Start()
    {
        if (!onAwake)
            Setup();
    }

    public virtual void Setup()
    {
        // For example, fogUVMul 2 gives _FogUV 0.016.
        Shader.SetGlobalFloat("_FogUV", 0.008f * fogUVMul);
        Shader.SetGlobalFloat("_FogMul", 1.1f);
        Shader.SetGlobalColor("_ColorFog", fogColor);
        Shader.SetGlobalFloat("_FogBase", fogBase);
        Shader.SetGlobalFloat("_FogHeight", fogHeight);
        Shader.SetGlobalTexture("_FogTexture", fogTexture);
    }
}
