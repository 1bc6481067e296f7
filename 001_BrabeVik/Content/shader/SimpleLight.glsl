// Placeholder light pass: ColorMap (the SpriteBatch texture) lit by ambientColor plus ShadingMap,
// brightened by bloomIntensity. Packed into SimpleLight.xnb (technique lightPass; parameters
// ColorMap, bloomIntensity, ambientColor, ShadingMap) with mgfx-pack.
#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif
uniform vec4 ps_uniforms_vec4[2];
uniform sampler2D ps_s0;
uniform sampler2D ps_s1;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;
void main()
{
    vec4 c = texture2D(ps_s0, vTexCoord0.xy) * vFrontColor;
    vec4 l = texture2D(ps_s1, vTexCoord0.xy);
    gl_FragColor = vec4(c.rgb * (ps_uniforms_vec4[1].rgb + l.rgb * (1.0 + ps_uniforms_vec4[0].x)), c.a);
}
