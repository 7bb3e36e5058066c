#extension GL_ARB_shading_language_420pack : enable
// fx/refraction: the background drawn through a displacement map (the texture in slot 1), scrolled by DisplacementScroll.
uniform vec4 DisplacementScroll;
uniform sampler2D TextureSampler;
#ifdef GL_ARB_shading_language_420pack
layout(binding = 1)
#endif
uniform sampler2D DisplacementSampler;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;
void main()
{
    vec2 displacement = texture2D(DisplacementSampler, DisplacementScroll.xy + vTexCoord0.xy / 3.0).xy;
    gl_FragColor = texture2D(TextureSampler, vTexCoord0.xy + displacement * 0.2 - 0.15) * vFrontColor;
}
