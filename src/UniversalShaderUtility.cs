/*
 * Reads the rendering state of a material that uses the CustomMobile/Universal shader, decides
 * which shader keywords it should turn on, and writes them back. The shared ShaderFeatureManager
 * keeps a table of features, each with a LOD cost, a quality weight, an optional fallback and a
 * keyword. ReadFeatures fills each feature's enabled and used state from material properties,
 * OptimizeToLod clears the used state of costly features until the summed cost fits a limit, and
 * SetAllKeywords then applies blend settings and one keyword per feature. UpdateMaterialInstance
 * runs the first two steps in order and stores the material that later calls fall back to.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

public static class UniversalShaderUtility
{
    /// <summary>
    /// Values match the float stored in the material's _BlendMode property, which ReadFeatures
    /// casts straight to this enum.
    /// </summary>
    public enum BlendMode
    {
        [UsedImplicitly] Opaque = 0, [UsedImplicitly] Cutout = 1, [UsedImplicitly] Fade = 2, [UsedImplicitly] Transparent = 3
    }

    #region Enums

    /// <summary>
    /// These bits are stored together as a float in _FeatureMask, so the mask stays a small whole
    /// number that a float holds exactly.
    /// </summary>
    [System.Flags]
    public enum FeatureFlags
    {
        None = 0,
        Color = (1 << 0),
        MainTexture = (1 << 1),
        NormalMap = (1 << 2),
        CubeReflection = (1 << 3)
    }

    /// <summary>
    /// Keys of the feature table; None also means "no fallback" in ShaderFeature.fallbackFeature
    /// and is not itself a table key.
    /// </summary>
    public enum FeatureName
    {
        None,
        LightingUnlit,
        LightingVertexLit,
        LightingLambert,
        LightingBlinnPhong,
        LightingOrenNayar,
        Color,
        VertexColor,
        MainTexture,
        NormalMap,
        CubemapReflection,
        SkyboxReflection
    }

    /// <summary>
    /// Numbered as the _LightMode float; at most one lighting feature is enabled per read, since
    /// ReadFeatures compares each one against this single value.
    /// </summary>
    public enum LightingMode
    {
        [UsedImplicitly] Unlit = 0,
        [UsedImplicitly] VertexLit = 1,
        [UsedImplicitly] Lambert = 2,
        [UsedImplicitly] BlinnPhong = 3,
        [UsedImplicitly] OrenNayar = 4
    }

    /// <summary>
    /// Chosen by _ReflMode; decides whether the shared reflection bit enables the cubemap feature
    /// or the skybox feature.
    /// </summary>
    public enum ReflectionSource
    {
        Cubemap = 0,
        Skybox = 1
    }

    /// <summary>
    /// Chosen by _ColorMode; decides whether the Color bit enables the custom tint or vertex
    /// colors.
    /// </summary>
    public enum ColorMode
    {
        [UsedImplicitly] Custom = 0,
        [UsedImplicitly] Vertex = 1
    }

    #endregion

    #region Helpers

    private const string ShaderName = "CustomMobile/Universal";

    /// <summary>
    /// Created on first access through FeatureManager and reused afterwards, so its cached
    /// material, flags and feature states carry over between calls.
    /// </summary>
    private static ShaderFeatureManager _featureManager;

    internal static ShaderFeatureManager FeatureManager
    {
        get { return _featureManager ?? (_featureManager = new ShaderFeatureManager()); }
    }

    /// <summary>
    /// Maps a feature to the toggle bit that governs it. Both color variants share Color and both
    /// reflection sources share CubeReflection. Lighting models and None map to no bit, so toggling
    /// them leaves the mask unchanged.
    /// </summary>
    private static FeatureFlags NameToFlag(FeatureName featureName)
    {
        switch (featureName)
        {
            case FeatureName.Color:
            case FeatureName.VertexColor:
                return FeatureFlags.Color;

            case FeatureName.MainTexture:
                return FeatureFlags.MainTexture;

            case FeatureName.NormalMap:
                return FeatureFlags.NormalMap;

            case FeatureName.CubemapReflection:
            case FeatureName.SkyboxReflection:
                return FeatureFlags.CubeReflection;

            default:
                return FeatureFlags.None;
        }
    }

    public class ShaderFeatureManager
    {
        /// <summary>
        /// One row of the feature table: isEnabled records what the material asks for, and isUsed
        /// records what will actually be switched on after LOD trimming.
        /// </summary>
        private class ShaderFeature
        {
            /// <summary>
            /// Cost added to the LOD total when the feature is enabled.
            /// </summary>
            public int lodImpact;

            /// <summary>
            /// OptimizeToLod always keeps features with negative values; it treats positive values
            /// as drop candidates and tries the lowest first.
            /// </summary>
            public int qualityImpact;

            /// <summary>
            /// Cheaper feature switched on instead of this one when this one is dropped; None means
            /// there is no replacement.
            /// </summary>
            public FeatureName fallbackFeature;

            public string shaderKeyword;

            public bool isEnabled;

            public bool isUsed;
        }

        /// <summary>
        /// Lighting entries cost 100 to 140 and so take most of any budget. Only BlinnPhong and
        /// OrenNayar can be dropped, and each falls back to Lambert, saving 10 or 20.
        /// </summary>
        private readonly Dictionary<FeatureName, ShaderFeature> shaderFeatures = new Dictionary<FeatureName, ShaderFeature>
        {
            {
                FeatureName.LightingUnlit, new ShaderFeature
                {
                    lodImpact = 100,
                    qualityImpact = -1,
                    shaderKeyword = "LIGHTING_UNLIT"
                }
            },
            {
                FeatureName.LightingVertexLit, new ShaderFeature
                {
                    lodImpact = 110,
                    qualityImpact = -1,
                    shaderKeyword = "LIGHTING_VERTEXLIT"
                }
            },
            {
                FeatureName.LightingLambert, new ShaderFeature
                {
                    lodImpact = 120,
                    qualityImpact = -1,
                    shaderKeyword = "LIGHTING_LAMBERT"
                }
            },
            {
                FeatureName.LightingBlinnPhong, new ShaderFeature
                {
                    lodImpact = 130,
                    qualityImpact = 70,
                    fallbackFeature = FeatureName.LightingLambert,
                    shaderKeyword = "LIGHTING_BLINNPHONG"
                }
            },
            {
                FeatureName.LightingOrenNayar, new ShaderFeature
                {
                    lodImpact = 140,
                    qualityImpact = 70,
                    fallbackFeature = FeatureName.LightingLambert,
                    shaderKeyword = "LIGHTING_ORENNAYAR"
                }
            },
            {
                FeatureName.Color, new ShaderFeature
                {
                    lodImpact = 10,
                    qualityImpact = -2,
                    shaderKeyword = "USE_COLOR"
                }
            },
            {
                FeatureName.VertexColor, new ShaderFeature
                {
                    lodImpact = 10,
                    qualityImpact = -2,
                    shaderKeyword = "USE_VC"
                }
            },
            {
                FeatureName.MainTexture, new ShaderFeature
                {
                    lodImpact = 50,
                    qualityImpact = -3,
                    shaderKeyword = "USE_TEXTURE"
                }
            },
            {
                FeatureName.NormalMap, new ShaderFeature
                {
                    lodImpact = 100,
                    qualityImpact = 50,
                    shaderKeyword = "USE_BUMPMAP"
                }
            },
            {
                FeatureName.CubemapReflection, new ShaderFeature
                {
                    lodImpact = 50,
                    qualityImpact = 30,
                    shaderKeyword = "USE_REFLECTIONS"
                }
            },
            {
                FeatureName.SkyboxReflection, new ShaderFeature
                {
                    lodImpact = 40,
                    qualityImpact = 30,
                    shaderKeyword = "USE_SKYBOX"
                }
            }
        };

        /// <summary>
        /// Copy of _FeatureMask; SetFeatureToggleValue and SetAllKeywords write it back to the
        /// material.
        /// </summary>
        private FeatureFlags featureFlags = FeatureFlags.None;
        /// <summary>
        /// ReadFeatures reads this value and SetAllKeywords applies it.
        /// </summary>
        private BlendMode blendMode = BlendMode.Opaque;

        /// <summary>
        /// Set by UpdateMaterialInstance. ReadFeatures and SetAllKeywords use it when given null,
        /// and SetFeatureToggleValue needs it to be set.
        /// </summary>
        private Material currentMaterial;

        internal ShaderFeatureManager()
        {
        }

        public int MaxCurrentLod
        {
            // Sums the cost of every requested feature before any trimming; for example
            // BlinnPhong, MainTexture and NormalMap give 130 + 50 + 100 = 280.
            get { return shaderFeatures.Values.Where(s => s.isEnabled).Sum(s => s.lodImpact); }
        }

        public bool GetFeatureToggleValue(FeatureName featureName)
        {
            // Lighting features map to no bit, so this returns false for them.
            var mask = NameToFlag(featureName);

            return (featureFlags & mask) != 0;
        }

        public void SetFeatureToggleValue(FeatureName featureName, bool state)
        {
            var mask = NameToFlag(featureName);

            if (state)
            {
                featureFlags |= mask;
            }
            else
            {
                // Clearing a shared bit affects both features of a pair; for example, turning off
                // VertexColor also clears the bit that Color depends on.
                featureFlags &= ~mask;
            }

            // Writes straight to the stored material, so UpdateMaterialInstance must have run
            // first; enabled and used states are not recomputed here.
            currentMaterial.SetFloat("_FeatureMask", (float)featureFlags);
        }

        public bool IsFeatureEnabled(FeatureName featureName)
        {
            return shaderFeatures[featureName].isEnabled;
        }

        public bool IsFeatureUsed(FeatureName featureName)
        {
            return shaderFeatures[featureName].isUsed;
        }

        public int GetFeatureQualitySortingValue(FeatureName featureName)
        {
            var qualityImpact = shaderFeatures[featureName].qualityImpact;

            // Ranks always-kept features after drop candidates: a qualityImpact of 70 gives 70,
            // while -2 gives 200 and -3 gives 300.
            return qualityImpact > 0 ? qualityImpact : -qualityImpact * 100;
        }

        public int GetFeatureLodImpact(FeatureName featureName)
        {
            return shaderFeatures[featureName].lodImpact;
        }

        public int GetFeatureQualityImpact(FeatureName featureName)
        {
            return shaderFeatures[featureName].qualityImpact;
        }

        public int GetFallbackLodDifference(FeatureName featureName)
        {
            // Returns the LOD saved by dropping to the fallback, e.g. BlinnPhong 130 - Lambert 120
            // = 10; features without a fallback give 0.
            if (shaderFeatures[featureName].fallbackFeature == FeatureName.None)
            {
                return 0;
            }

            return shaderFeatures[featureName].lodImpact - shaderFeatures[shaderFeatures[featureName].fallbackFeature].lodImpact;
        }

        public void UpdateMaterialInstance(Material material)
        {
            currentMaterial = material;

            ReadFeatures(material);

            // The _LodLimit float is truncated to an int and used as the budget.
            OptimizeToLod((int)material.GetFloat("_LodLimit"));
        }

        public void ReadFeatures(Material material = null)
        {
            // Null means reuse the material stored by UpdateMaterialInstance.
            if (material == null)
            {
                material = currentMaterial;
            }

            // Mode floats are cast straight to enums, so a value outside an enum's range enables
            // none of the matching features.
            featureFlags = (FeatureFlags)material.GetFloat("_FeatureMask");
            blendMode = (BlendMode)material.GetFloat("_BlendMode");
            var lightingMode = (LightingMode)material.GetFloat("_LightMode");
            var colorMode = (ColorMode)material.GetFloat("_ColorMode");
            var reflectionSource = (ReflectionSource)material.GetFloat("_ReflMode");

            SetFeatureEnabled(FeatureName.LightingUnlit, lightingMode == LightingMode.Unlit);
            SetFeatureEnabled(FeatureName.LightingVertexLit, lightingMode == LightingMode.VertexLit);
            SetFeatureEnabled(FeatureName.LightingLambert, lightingMode == LightingMode.Lambert);
            SetFeatureEnabled(FeatureName.LightingBlinnPhong, lightingMode == LightingMode.BlinnPhong);
            SetFeatureEnabled(FeatureName.LightingOrenNayar, lightingMode == LightingMode.OrenNayar);
            // A custom color counts only when it differs from white, so a white tint keeps
            // USE_COLOR off even when the Color bit is set.
            SetFeatureEnabled(FeatureName.Color, colorMode == ColorMode.Custom && material.GetColor("_Color") != Color.white && (featureFlags & FeatureFlags.Color) != 0);
            SetFeatureEnabled(FeatureName.VertexColor, colorMode == ColorMode.Vertex && (featureFlags & FeatureFlags.Color) != 0);
            // A Texture converts to bool through UnityEngine.Object, so this needs an assigned,
            // live texture as well as the MainTexture bit.
            SetFeatureEnabled(FeatureName.MainTexture, material.GetTexture("_MainTex") && (featureFlags & FeatureFlags.MainTexture) != 0);
            // Unlit and VertexLit suppress the normal map even when the texture and bit are
            // present.
            SetFeatureEnabled(FeatureName.NormalMap, material.GetTexture("_BumpMap") && (featureFlags & FeatureFlags.NormalMap) != 0 && lightingMode != LightingMode.Unlit && lightingMode != LightingMode.VertexLit);
            SetFeatureEnabled(FeatureName.CubemapReflection, reflectionSource == ReflectionSource.Cubemap && material.GetTexture("_Cube") && (featureFlags & FeatureFlags.CubeReflection) != 0);
            // Unlike the cubemap case, the skybox source needs no texture on the material.
            SetFeatureEnabled(FeatureName.SkyboxReflection, reflectionSource == ReflectionSource.Skybox && (featureFlags & FeatureFlags.CubeReflection) != 0);
        }

        public void SetAllKeywords(Material material = null)
        {
            if (material == null)
            {
                material = currentMaterial;
            }

            // Applies the state left by the last ReadFeatures and OptimizeToLod; before either has
            // run, this applies Opaque and disables every feature keyword.
            SetupMaterialWithBlendMode(material, blendMode);
            SetKeyword(material, FeatureName.LightingUnlit);
            SetKeyword(material, FeatureName.LightingVertexLit);
            SetKeyword(material, FeatureName.LightingLambert);
            SetKeyword(material, FeatureName.LightingBlinnPhong);
            SetKeyword(material, FeatureName.LightingOrenNayar);
            SetKeyword(material, FeatureName.Color);
            SetKeyword(material, FeatureName.VertexColor);
            SetKeyword(material, FeatureName.MainTexture);
            SetKeyword(material, FeatureName.NormalMap);
            SetKeyword(material, FeatureName.CubemapReflection);
            SetKeyword(material, FeatureName.SkyboxReflection);
            // Also writes the cached mask, so a material passed in explicitly gets the same
            // toggles as the stored one.
            material.SetFloat("_FeatureMask", (float)featureFlags);
        }

        private void SetFeatureEnabled(FeatureName featureName, bool state)
        {
            // Resets isUsed along with isEnabled, so a fresh read undoes earlier trimming until
            // OptimizeToLod runs again.
            shaderFeatures[featureName].isEnabled = state;
            shaderFeatures[featureName].isUsed = state;
        }

        private void SetKeyword(Material material, FeatureName featureName)
        {
            // Uses isUsed, not isEnabled, so features trimmed by OptimizeToLod lose their keyword.
            if (shaderFeatures[featureName].isUsed)
            {
                material.EnableKeyword(shaderFeatures[featureName].shaderKeyword);
            }
            else
            {
                material.DisableKeyword(shaderFeatures[featureName].shaderKeyword);
            }
        }

        private void SetupMaterialWithBlendMode(Material material, BlendMode newBlendMode)
        {
            // The four modes differ in blend factors, depth writing, alpha keyword and render
            // queue; both transparent modes turn depth writing off.
            switch (newBlendMode)
            {
                case BlendMode.Opaque:
                    material.SetOverrideTag("RenderType", string.Empty);
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt("_ZWrite", 1);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    // A render queue of -1 makes Unity use the queue declared by the shader.
                    material.renderQueue = -1;
                    break;

                case BlendMode.Cutout:
                    material.SetOverrideTag("RenderType", "TransparentCutout");
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt("_ZWrite", 1);
                    material.EnableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.AlphaTest;
                    break;

                case BlendMode.Fade:
                    material.SetOverrideTag("RenderType", "Transparent");
                    // Fade scales the source color by its alpha while blending.
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt("_ZWrite", 0);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.EnableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                    break;

                case BlendMode.Transparent:
                    material.SetOverrideTag("RenderType", "Transparent");
                    // Transparent uses One as the source factor, so the color it expects is
                    // already multiplied by alpha.
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt("_ZWrite", 0);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                    material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                    break;
            }
        }


        /// <summary>
        /// Marks which enabled features stay active within maximumLod. For example, BlinnPhong,
        /// MainTexture and NormalMap total 280 against a limit of 200: MainTexture is kept,
        /// dropping NormalMap brings the total to 180 and passes, and BlinnPhong then stays.
        /// </summary>
        public void OptimizeToLod(int maximumLod)
        {
            foreach (var feature in shaderFeatures.Values)
            {
                // Starts from the requested state, and clears any fallback use left over from an
                // earlier run.
                feature.isUsed = feature.isEnabled;
            }

            var sortedFeatures = shaderFeatures
                                 .Where(f => f.Value.isEnabled)
                                 .Select(f => f.Value)
                                 .ToList();

            // Running total that drops as features are removed.
            int currentLod = sortedFeatures.Sum(f => f.lodImpact);

            // Within budget, nothing is trimmed.
            if (currentLod <= maximumLod)
            {
                foreach (var sortedFeature in sortedFeatures)
                {
                    sortedFeature.isUsed = true;
                }

                return;
            }

            bool lodPassed = false;

            // Ascending order puts the always-kept negative weights first, then drop candidates
            // from cheapest quality loss (30) up to 70.
            sortedFeatures.Sort((a, b) => a.qualityImpact.CompareTo(b.qualityImpact));

            for (var i = 0; i < sortedFeatures.Count; i++)
            {
                var sortedFeature = sortedFeatures[i];

                // Once the budget is met, every remaining feature stays.
                if (lodPassed)
                {
                    sortedFeature.isUsed = true;

                    continue;
                }

                // Negative weights never count toward the savings and are kept regardless of
                // budget.
                if (sortedFeature.qualityImpact < 0)
                {
                    sortedFeature.isUsed = true;

                    continue;
                }

                var effectiveLodImpact = sortedFeature.lodImpact;

                sortedFeature.isUsed = false;

                var fallbackFeature = sortedFeature.fallbackFeature;

                // The fallback is not in this list, so its isUsed survives the loop. For example,
                // BlinnPhong plus MainTexture totals 180 against a limit of 150: dropping
                // BlinnPhong turns on Lambert but saves only 10, leaving 170.
                if (fallbackFeature != FeatureName.None)
                {
                    shaderFeatures[fallbackFeature].isUsed = true;

                    effectiveLodImpact -= shaderFeatures[fallbackFeature].lodImpact;
                }

                currentLod -= effectiveLodImpact;

                // The budget is checked only after a drop, so the result can still exceed
                // maximumLod when the candidates run out.
                if (currentLod <= maximumLod)
                {
                    lodPassed = true;
                }
            }
        }
    }

    #endregion

    [UsedImplicitly]
    public static List<Material> FindAllValidMaterials()
    {
        // Looks only at each renderer's sharedMaterial in loaded, active objects; a material
        // shared by several renderers appears once per renderer.
        return Object.FindObjectsOfType<Renderer>().Where(m => m.sharedMaterial != null && m.sharedMaterial.shader.name == ShaderName).Select(m => m.sharedMaterial).ToList();
    }

    [UsedImplicitly]
    public static bool IsUsingMobileUniversalShader(Material material)
    {
        return material.shader.name == ShaderName;
    }

    [UsedImplicitly]
    public static bool IsFeatureEnabled(Material material, FeatureFlags feature)
    {
        // Materials on other shaders have no meaningful _FeatureMask, so they are reported and
        // treated as disabled.
        if (material.shader.name != ShaderName)
        {
            Debug.LogError("This material doesn't use mobile universal shader!");

            return false;
        }

        // The float mask is converted to int before being reinterpreted as flags.
        var currentFlags = (FeatureFlags)(int)material.GetFloat("_FeatureMask");

        // A combined mask argument returns true if any of its bits is set.
        return (feature & currentFlags) != 0;
    }
}
