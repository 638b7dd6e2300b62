/*
 * The first Get for a type creates a Material named after the enum value and caches it in a static
 * dictionary, so every later Get for that type returns the same instance.
 */
using System.Collections.Generic;
using UnityEngine;

public enum MaterialType
{
    Grayscale
}

/// <summary>One shared material for each type, made on first use.</summary>
public static class Materials
{
    private static readonly Dictionary<MaterialType, Material> materials = new Dictionary<MaterialType, Material>();

    public static Material Get(MaterialType type)
    {
        Material material;
        if (!materials.TryGetValue(type, out material))
        {
            material = new Material { name = type.ToString() };
            materials.Add(type, material);
        }
        return material;
    }
}
