/*
 * Declares option enums for log level, validation depth, texture packing algorithm, bake output
 * target and lightmap UV2 handling.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
    /// <summary>
    /// Members have no explicit values, so they take 0 through 5 in declaration order, from none to
    /// trace.
    /// </summary>
    public enum MB2_LogLevel
    {
        none,
        error,
        warn,
        info,
        debug,
        trace
    }

    public enum MB2_ValidationLevel
    {
        none,
        quick,
        robust
    }

    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures,
        MeshBakerTexturePacker,
        MeshBakerTexturePacker_Fast
    }

    public enum MB2_OutputOptions {
        bakeIntoSceneObject,
        bakeMeshAssetsInPlace,
        bakeIntoPrefab,
    }

    public enum MB2_LightmapOptions {
        preserve_current_lightmapping,
        ignore_UV2,
        copy_UV2_unchanged,
        generate_new_UV2_layout
    }
}
