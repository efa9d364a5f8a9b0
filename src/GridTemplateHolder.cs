/*
 * Asset listing grid templates, with a constant holding its expected path under Assets.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "GridTemplateHolder", menuName = "ScriptableObjects/GridTemplateHolder", order = 2)]
public class GridTemplateHolder : ScriptableObject
{
  public const string ASSET_PATH = "Assets/PMTGridTemplates/GridTemplateHolder.asset";
  public GridTemplate[] gridTemplates;
}
