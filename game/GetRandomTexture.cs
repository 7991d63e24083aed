/*
 * Picks a random texture on Awake and can swap the material between a shared frozen shader and its
 * original shader.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GetRandomTexture : MonoBehaviour
{
    public Texture[] textures;
    public int rndNr;
    private Shader myShader;
    [NonSerialized]
    public static Shader freezeShader;

    public virtual void Awake()
    {
        // The integer overload excludes the maximum, so rndNr falls in 0..length-1.
        rndNr = UnityEngine.Random.Range(0, Extensions.get_length(textures));
        GetComponent<Renderer>().material.mainTexture = (textures[rndNr]);
        myShader = GetComponent<Renderer>().material.shader;
    }

    public virtual void Freeze()
    {
        // Loaded once and cached statically for all instances.
        if (!freezeShader)
            freezeShader = Resources.Load("Frozen") as Shader;
        GetComponent<Renderer>().material.shader = freezeShader;
    }

    public virtual void UnFreeze()
    {
        GetComponent<Renderer>().material.shader = myShader;
    }
}
