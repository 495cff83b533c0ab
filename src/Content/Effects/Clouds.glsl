// Placeholder shader for the missing Clouds effect (Effects/Clouds, drawn by Starfield).
// The original .fx cannot be compiled here (mgfxc needs Wine), so this is the pixel shader
// written directly in GLSL; Clouds.targets wraps it into Content/Effects/Clouds.xnb.
//
// It draws the sprite: texture colour times vertex colour, with the texture coordinates
// offset by the effect parameter "Position" (float2, in texture coordinates).
// There is no vertex shader: SpriteBatch's own one stays bound and feeds the varyings below.
//   ps_uniforms_vec4[0].xy  = Position
//   ps_s0                   = the sprite texture (texture slot 0)
//   vFrontColor, vTexCoord0 = vertex colour and texture coordinates from SpriteBatch

#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform vec4 ps_uniforms_vec4[1];
uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

void main()
{
    gl_FragColor = texture2D(ps_s0, vTexCoord0.xy + ps_uniforms_vec4[0].xy) * vFrontColor;
}
