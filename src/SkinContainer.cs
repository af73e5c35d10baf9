/*
 * Asset mapping each skin type to a material, looked up by the result screen and the tape placer.
 */
using System.Linq;
using common;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/SkinContainer")]
public class SkinContainer : ScriptableObject
{
    [System.Serializable]
    public class SkinContent
    {
        public Define.SkinType SkinType;
        public Material Material;
    }

    public SkinContent[] SkinContents;

    public Material GetMaterial(Define.SkinType skinType)
    {
        // The first matching entry wins; the result is null when none matches.
        return SkinContents.ToList().FirstOrDefault(s => s.SkinType == skinType)?.Material;
    }
}
