/*
 * Concrete serializable keyframe types, each an empty subclass of SsKeyFrameBase that only fixes
 * its value type, covering bool and numbers as well as point, palette, color blend, vertex,
 * user-data and sound values.
 */
using System;

[Serializable]
public class SsBoolKeyFrame : SsKeyFrameBase<bool>
{
}

[Serializable]
public class SsIntKeyFrame : SsKeyFrameBase<int>
{
}

[Serializable]
public class SsFloatKeyFrame : SsKeyFrameBase<float>
{
}

[Serializable]
public class SsPointKeyFrame : SsKeyFrameBase<SsPoint>
{
}

[Serializable]
public class SsPaletteKeyFrame : SsKeyFrameBase<SsPaletteKeyValue>
{
}

[Serializable]
public class SsColorBlendKeyFrame : SsKeyFrameBase<SsColorBlendKeyValue>
{
}

[Serializable]
public class SsVertexKeyFrame : SsKeyFrameBase<SsVertexKeyValue>
{
}

[Serializable]
public class SsUserDataKeyFrame : SsKeyFrameBase<SsUserDataKeyValue>
{
}

[Serializable]
public class SsSoundKeyFrame : SsKeyFrameBase<SsSoundKeyValue>
{
}
