// Placeholder for the boss hit flash: mixes the sprite toward white by "percent" (0..1).
// Packed into FlashBoss.xnb (technique hitPass, float parameter percent) with mgfx-pack.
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
    vec4 c = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
    gl_FragColor = vec4(mix(c.rgb, vec3(c.a), ps_uniforms_vec4[0].x), c.a);
}
