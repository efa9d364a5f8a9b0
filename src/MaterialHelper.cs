using System.Collections.Generic;
using UnityEngine;

public class MaterialHelper
{
    /// <summary>
    /// Tints every material under the object white, the look of a part not yet given its
    /// materials.
    /// </summary>
    public static void ApplySnowShadingToMaterials(GameObject target)
    {
        foreach (Renderer rend in target.GetComponentsInChildren<Renderer>())
        {
            ApplyColorToRenderer(rend, Color.white);
        }
    }

    public static Dictionary<Renderer, Material[]> SaveMaterialsToRenderers(GameObject target)
    {
        Dictionary<Renderer, Material[]> rendererMap = new Dictionary<Renderer, Material[]>();
        foreach (Renderer rend in target.GetComponentsInChildren<Renderer>())
        {
            rendererMap[rend] = rend.sharedMaterials;
        }
        return rendererMap;
    }

    /// <summary>
    /// Renderers missing from the map keep their materials.
    /// </summary>
    public static void LoadMaterialsToRenderers(GameObject target, Dictionary<Renderer, Material[]> rendererMap)
    {
        foreach (Renderer rend in target.GetComponentsInChildren<Renderer>())
        {
            if (rendererMap.ContainsKey(rend))
            {
                rend.sharedMaterials = rendererMap[rend];
            }
        }
    }

    public static void ApplyColorToRenderer(Renderer rend, Color color)
    {
        foreach (Material mat in rend.materials)
        {
            mat.color = color;
        }
    }

    /// <summary>
    /// Every material slot gets material, except cutout slots, which get cutout so they keep
    /// their render queue.
    /// </summary>
    public static void ApplyMaterialToAll(Material material, Renderer rend, Material cutout)
    {
        Material[] materials = rend.sharedMaterials;
        for (int i = 0; i < materials.Length; i++)
        {
            materials[i] = IsCutoutMaterial(materials[i]) ? cutout : material;
        }
        rend.sharedMaterials = materials;
    }

    public static bool IsCutoutMaterial(Material material)
    {
        return material != null && material.shader != null && material.shader.name.Contains("Cutout");
    }

    /// <summary>
    /// Drops the choice's toIgnore renderers; for a decoration stage, also the particle renderers,
    /// which keep their own materials.
    /// </summary>
    public static List<Renderer> RemoveIgnoredRenderers(List<Renderer> renderers, ColorChoice choice, bool isDecoration)
    {
        if (choice.toIgnore != null)
        {
            renderers.RemoveAll(rend => System.Array.IndexOf(choice.toIgnore, rend) >= 0);
        }
        if (isDecoration)
        {
            renderers.RemoveAll(rend => rend.GetComponent<ParticleSystem>() != null);
        }
        return renderers;
    }
}
