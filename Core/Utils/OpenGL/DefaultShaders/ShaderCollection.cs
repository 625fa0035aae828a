/*
 * Compiles a fixed set of GLSL programs for drawing image textures and hands them out by string
 * key. Initialize runs six factory methods and stores the results in public static fields and in a
 * static dictionary under the key constants. Each factory compiles a vertex and a fragment shader
 * from inline source, links them into a ShaderProgram, and throws InvalidOperationException if
 * either step fails. ContainsKey and GetValue only read that dictionary, so they find nothing
 * until Initialize has completed. Several fragment shaders share one adjustment chain: convert to
 * HSV, multiply hue, saturation and value, convert back, in some cases stretch by brightness over
 * generalMin..generalMax, and take alpha from a mask texture.
 */
using System;
using System.Collections.Generic;

namespace Core.Utils.OpenGL.DefaultShaders
{
    /// <summary>
    /// Static-only registry, so the programs and the Initialized flag are shared by every caller.
    /// </summary>
    public class ShaderCollection
    {
        /// <summary>
        /// Filled only by Initialize with Dictionary.Add, so keys are unique. Lookups use the
        /// default case-sensitive ordinal string comparer, so "brightness" does not match
        /// Brightness.
        /// </summary>
        private static Dictionary<string, ShaderProgram> _shadercollection = new Dictionary<string, ShaderProgram>();

        /// <summary>
        /// Default and Brightness are separate keys, but Initialize binds both to the same
        /// BrightnessShader instance.
        /// </summary>
        public const string Default = "Default";
        public const string IrValues = "IrValues";
        public const string RawValues = "RawValues";
        public const string Brightness = "Brightness";
        public const string FalseColoring = "FalseColoring";
        public const string PseudoColoring = "PseudoColoring";
        /// <summary>
        /// The underscore is there because a C# identifier cannot begin with a digit; the stored
        /// key string has no underscore.
        /// </summary>
        public const string _16bitColoring = "16bitColoring";

        /// <summary>
        /// These are null until Initialize assigns them. They hold the same instances as the
        /// dictionary, so the field and GetValue with the matching key give the same object.
        /// </summary>
        public static ShaderProgram BrightnessShader = null;
        public static ShaderProgram IrValuesShader = null;
        public static ShaderProgram RawValuesShader = null;
        public static ShaderProgram FalseColoringShader = null;
        public static ShaderProgram PseudoColoringShader = null;
        public static ShaderProgram _16bitColoringShader = null;

        /// <summary>
        /// True only after every program compiled, linked and was registered. If a factory throws
        /// part way, this stays false even though some fields above may already hold programs, and
        /// the dictionary is still empty.
        /// </summary>
        public static bool Initialized = false;
        /// <summary>
        /// Nothing here checks Initialized. A second call rebuilds all six programs and reassigns
        /// the fields, then Dictionary.Add throws ArgumentException on the Default key, which is
        /// already present. Check Initialized before calling again.
        /// </summary>
        public static void Initialize()
        {
            // Every program is built before any key is added, so a compile or link failure leaves
            // the dictionary empty rather than half filled.
            BrightnessShader = CreateBrightnessShader();
            IrValuesShader = CreateIrValuesShader();
            RawValuesShader = CreateRawValuesShader();
            FalseColoringShader = CreateFalseColoringShader();
            PseudoColoringShader = CreatePseudoColoringShader();
            _16bitColoringShader = Create16bitColoringShader();

            // Asking for Default returns the brightness program.
            _shadercollection.Add(Default, BrightnessShader);
            _shadercollection.Add(Brightness, BrightnessShader);
            _shadercollection.Add(IrValues, IrValuesShader);
            _shadercollection.Add(RawValues, RawValuesShader);
            _shadercollection.Add(FalseColoring, FalseColoringShader);
            _shadercollection.Add(PseudoColoring, PseudoColoringShader);
            _shadercollection.Add(_16bitColoring, _16bitColoringShader);

            // Set last, so true means all seven keys are present.
            Initialized = true;
        }

        /// <summary>
        /// A null key returns false here instead of reaching Dictionary.ContainsKey, which throws
        /// ArgumentNullException on null.
        /// </summary>
        public static bool ContainsKey(string key)
        {
            if (key == null)
                return false;
            return _shadercollection.ContainsKey(key);
        }

        /// <summary>
        /// Returns the registered program, or null for an unknown key or before Initialize. Unlike
        /// ContainsKey it has no null guard, so a null key makes Dictionary.ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static ShaderProgram GetValue(string key)
        {
            ShaderProgram value = null;
            // When the key is absent, value keeps its initial null and that is what the caller
            // gets.
            if (_shadercollection.ContainsKey(key))
            {
                _shadercollection.TryGetValue(key, out value);
            }
            return value;
        }

        /// <summary>
        /// Private so the class cannot be instantiated; all members are static.
        /// </summary>
        private ShaderCollection() { }

        /// <summary>
        /// Builds the program behind Brightness and Default. It adjusts the texture's full RGB
        /// color rather than decoding a single value from it.
        /// </summary>
        private static ShaderProgram CreateBrightnessShader() 
        {
            //vertex shader
            Shader vertexShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader,
                @"
                    void main (void)   
                    {     
                        gl_TexCoord[0] = gl_MultiTexCoord0;  
                        gl_Position = ftransform();  
                    }  
                ");
            // The vertex source above has no #version line, so it compiles as GLSL 1.10 and uses
            // compatibility built-ins. It copies texture coordinate set 0 through and transforms
            // the vertex with the fixed-function matrices via ftransform. Init reports failure by
            // returning false.
            bool status = vertexShader.Init();
            if (!status)
            {
                // For the six programs built in Initialize, this exception propagates out of
                // Initialize with Initialized still false.
                throw new System.InvalidOperationException("error compiling shader : " + vertexShader.GetErrorMessage());
            }

            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
            uniform sampler2D texture;
            uniform sampler2D mask;

            // GLSL 1.10 does not allow initialization
            uniform float colorMin; // = 0.0;
            uniform float colorMax; // = 1.0;

            uniform float red;
            uniform float green;
            uniform float blue;

            uniform float hue;
            uniform float saturation;
            uniform float value;

            uniform float brightness;
            uniform float generalMin;
            uniform float generalMax;

            vec3 rgb2hsv(vec3 c)
            {
                vec4 K = vec4(0.0, -1.0 / 3.0, 2.0 / 3.0, -1.0);
                vec4 p = mix(vec4(c.bg, K.wz), vec4(c.gb, K.xy), step(c.b, c.g));
                vec4 q = mix(vec4(p.xyw, c.r), vec4(c.r, p.yzx), step(p.x, c.r));

                float d = q.x - min(q.w, q.y);
                float e = 1.0e-10;
                return vec3(abs(q.z + (q.w - q.y) / (6.0 * d + e)), d / (q.x + e), q.x);
            }

            vec3 hsv2rgb(vec3 c)
            {
                vec4 K = vec4(1.0, 2.0 / 3.0, 1.0 / 3.0, 3.0);
                vec3 p = abs(fract(c.xxx + K.xyz) * 6.0 - K.www);
                return c.z * mix(K.xxx, clamp(p - K.xxx, 0.0, 1.0), c.y);
            }

            void main()
            {
                vec4 color  = texture2D(texture, gl_TexCoord[0].st);
                vec4 colorm = texture2D(mask, gl_TexCoord[0].st);
                color.r *= red;
                color.g *= green;
                color.b *= blue;
                

                vec3 hsv = rgb2hsv(color.rgb);
                hsv.r *= hue;
                hsv.g *= saturation;
                hsv.b *= value;

                gl_FragColor.rgb = clamp(brightness * (hsv2rgb(hsv) - generalMin) / (generalMax - generalMin) , 0.0, 1.0);
                gl_FragColor.a = colorm.a;
            }
            ");
            // The fragment source multiplies channels by red, green and blue, then converts to HSV
            // and multiplies hue, saturation and value. After converting back it maps
            // generalMin..generalMax onto 0..1, scales by brightness and clamps. Example with all
            // factors 1 and generalMin 0.25, generalMax 0.75: a channel of 0.5 gives
            // (0.5-0.25)/0.5 = 0.5, and 0.8 gives 1.1, clamped to 1.0. generalMax must differ from
            // generalMin or the division is by zero. Alpha comes from the mask texture, not the
            // image.
            status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            // rgb2hsv returns hue in 0..1 and hsv2rgb applies fract to it, so a hue factor that
            // pushes hue past 1 wraps around the color wheel instead of saturating.
            ShaderProgram program = new ShaderProgram(new List<Shader> { vertexShader, fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            // No uniforms are set here. GLSL uniforms start at zero after linking, so the user of
            // this program must set the factors; 1.0 leaves one unchanged, while a value or
            // brightness of zero turns the output black.
            return program;
        }

        /// <summary>
        /// Builds the IrValues program: it keeps only pixels that pass an encoded-value test and
        /// passes their raw components through.
        /// </summary>
        private static ShaderProgram CreateIrValuesShader()
        {
            //vertex shader
            Shader vertexShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader,
                @"
                    void main (void)   
                    {     
                        gl_TexCoord[0] = gl_MultiTexCoord0;  
                        gl_Position = ftransform();  
                    }  
                ");
            // Same single-set pass-through vertex stage as the brightness program.
            bool status = vertexShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + vertexShader.GetErrorMessage());
            }

            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
            uniform sampler2D texture;

            void main()
            {
                float temp = texture2D(texture, gl_TexCoord[0].st).a + (texture2D(texture, gl_TexCoord[0].st).r / 256.0);
                bool is_ir = (texture2D(texture, gl_TexCoord[0].st).a > 0.0 && texture2D(texture, gl_TexCoord[0].st).a < 1.0 && 
                        texture2D(texture, gl_TexCoord[0].st).r == texture2D(texture, gl_TexCoord[0].st).g && 
                        texture2D(texture, gl_TexCoord[0].st).g == texture2D(texture, gl_TexCoord[0].st).b && temp > 0.34 && temp < 0.72);           
                gl_FragColor = (is_ir) ? vec4((texture2D(texture, gl_TexCoord[0].st)).r, (texture2D(texture, gl_TexCoord[0].st)).a, 1.0, 1.0) :
                    vec4(0,0,0,0);
            }
            ");
            // The fragment source decodes temp = a + r/256, so alpha carries the larger weight and
            // red the finer part. A pixel passes only if alpha is strictly between 0 and 1, r, g
            // and b are equal, and temp is strictly between 0.34 and 0.72. Example: a = 0.5, r = g
            // = b = 0.25 gives temp = 0.5 + 0.0009765625 = 0.5009765625, which passes and is
            // written as (0.25, 0.5, 1, 1). Unequal channels, or a of exactly 0 or 1, give
            // transparent black (0, 0, 0, 0).
            status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            ShaderProgram program = new ShaderProgram(new List<Shader> { vertexShader, fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            return program;
        }

        /// <summary>
        /// Writes the same (r, a, 1, 1) as IrValues but for every pixel without the test, so no
        /// pixel is made transparent.
        /// </summary>
        private static ShaderProgram CreateRawValuesShader()
        {
            //vertex shader
            Shader vertexShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader,
                @"
                    void main (void)   
                    {     
                        gl_TexCoord[0] = gl_MultiTexCoord0;  
                        gl_Position = ftransform();  
                    }  
                ");
            bool status = vertexShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + vertexShader.GetErrorMessage());
            }

            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
            uniform sampler2D texture;

            void main()
            {
                float temp = texture2D(texture, gl_TexCoord[0].st).a + (texture2D(texture, gl_TexCoord[0].st).r / 256.0);
                gl_FragColor = vec4((texture2D(texture, gl_TexCoord[0].st)).r, (texture2D(texture, gl_TexCoord[0].st)).a, 1.0, 1.0);
            }
            ");
            status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            ShaderProgram program = new ShaderProgram(new List<Shader> { vertexShader, fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            return program;
        }

        /// <summary>
        /// Contrast: mix gives AvgLuminance*(1-Alpha) + Color*Alpha. Alpha 0 yields the flat
        /// average, 1 the input, and above 1 pushes colors away from the average. Example:
        /// AvgLuminance 0.5, Color 0.7, Alpha 2 gives 0.5 + 2*0.2 = 0.9. Output alpha is fixed at
        /// 1.0.
        /// </summary>
        private static ShaderProgram CreateContrastShader()
        {
            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
            uniform vec3 AvgLuminance;
            uniform float Alpha;

            in  vec3 Color;
            out vec4 FragColor;

            void main()
            {
                vec3 color = mix(AvgLuminance,Color,Alpha);
                FragColor = vec4(color,1.0);
            }
            ");
            bool status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            ShaderProgram program = new ShaderProgram(new List<Shader> { fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            return program;
        }

        /// <summary>
        /// Saturation: reduces each color to its gray intensity, the dot product with lumCoeff,
        /// then mixes from that gray toward the color by Alpha. Alpha 0 gives grayscale, 1 the
        /// original, and above 1 more saturation. Example: lumCoeff (0.3, 0.6, 0.1) and Color (1,
        /// 0, 0) give intensity 0.3; Alpha 0.5 then yields red 0.65 and green and blue 0.15. Its
        /// source declares #version 330.
        /// </summary>
        private static ShaderProgram CreateSaturationShader()
        {
            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
            #version 330
            uniform vec3 lumCoeff;
            uniform float Alpha;

            in  vec4 Color;
            out vec4 FragColor;

            void main()
            {
                vec3 intensity = vec3(dot(Color.rgb,lumCoeff));
                vec3 color     = mix(intensity,Color.rgb,Alpha);
                FragColor = vec4(color,1.0);
            }
            ");
            bool status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            ShaderProgram program = new ShaderProgram(new List<Shader> { fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            return program;
        }

        /// <summary>
        /// FalseColoring: reads the red channel as the value and maps the colorMin..colorMax window
        /// through the 1D lookup texture.
        /// </summary>
        private static ShaderProgram CreateFalseColoringShader()
        {
            //vertex shader
            Shader vertexShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader,
                @"
                    void main (void)   
                    {     
                        gl_TexCoord[0] = gl_MultiTexCoord0;  
                        gl_Position = ftransform();  
                    }  
                ");
            bool status = vertexShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + vertexShader.GetErrorMessage());
            }

            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
               uniform sampler2D texture;
               uniform sampler2D mask;
               uniform sampler1D lut;
                             
               uniform float colorMin;
               uniform float colorMax;

               uniform float red;
               uniform float green;
               uniform float blue;

               uniform float hue;
               uniform float saturation;
               uniform float value;

               uniform float brightness;
               uniform float generalMin;
               uniform float generalMax;

               vec3 rgb2hsv(vec3 c)
               {
                  vec4 K = vec4(0.0, -1.0 / 3.0, 2.0 / 3.0, -1.0);
                  vec4 p = mix(vec4(c.bg, K.wz), vec4(c.gb, K.xy), step(c.b, c.g));
                  vec4 q = mix(vec4(p.xyw, c.r), vec4(c.r, p.yzx), step(p.x, c.r));

                  float d = q.x - min(q.w, q.y);
                  float e = 1.0e-10;
                  return vec3(abs(q.z + (q.w - q.y) / (6.0 * d + e)), d / (q.x + e), q.x);
               }

               vec3 hsv2rgb(vec3 c)
               {
                  vec4 K = vec4(1.0, 2.0 / 3.0, 1.0 / 3.0, 3.0);
                  vec3 p = abs(fract(c.xxx + K.xyz) * 6.0 - K.www);
                  return c.z * mix(K.xxx, clamp(p - K.xxx, 0.0, 1.0), c.y);
               }

                void main(void)   
                {  
                   float temp = texture2D(texture, gl_TexCoord[0].st).r;
                   float px = clamp((temp - colorMin) / (colorMax - colorMin) , -0.05, 1.05);
                   bool clamped = (px == -0.05 || px == 1.05);
                   vec4 color  = (clamped) ? vec4(temp, temp, temp, 1.0) : texture1D(lut, px);
                   vec4 colorm = texture2D(mask, gl_TexCoord[0].st);
                    
                   vec3 hsv = rgb2hsv(color.rgb);
                   hsv.r *= hue;
                   hsv.g *= saturation;
                   hsv.b *= value;

                   gl_FragColor.rgb = (clamped) ? clamp( brightness * (hsv2rgb(hsv) - generalMin) / (generalMax - generalMin), 0.0, 1.0) 
                        : clamp(hsv2rgb(hsv), 0.0, 1.0);
                   gl_FragColor.a = colorm.a;
                }  
            ");
            // The fragment source computes px = (temp - colorMin)/(colorMax - colorMin), clamped
            // to -0.05..1.05. Only a px that lands exactly on a bound counts as out of range;
            // clamp returns the bound itself, so the equality test holds. Such pixels show temp as
            // gray with the brightness stretch; in-range pixels sample lut at px with only the HSV
            // factors. Example with colorMin 0.2, colorMax 0.6: temp 0.4 gives px 0.5 and a lut
            // sample; temp 0.7 gives 1.25, clamped to 1.05, so gray 0.7; temp 0.61 gives 1.025,
            // still a lut sample.
            status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            // colorMax must differ from colorMin, otherwise px is a division by zero.
            ShaderProgram program = new ShaderProgram(new List<Shader> { vertexShader, fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            //add lut to shader
            program.AddParameter("lut", ColorLookUpTexture.getInstance());

            // The lut sampler was attached after a successful link, under the same name the
            // fragment source declares, using the instance from ColorLookUpTexture.getInstance.
            // The pseudo and 16-bit builders make the same call.
            return program;
        }

        /// <summary>
        /// PseudoColoring: combines the IrValues test with false coloring, so only pixels that pass
        /// the test are recolored and the rest keep the image's own color.
        /// </summary>
        private static ShaderProgram CreatePseudoColoringShader()
        {
            //vertex shader
            Shader vertexShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader,
                @"
                    void main (void)   
                    {     
                        gl_TexCoord[0] = gl_MultiTexCoord0;  
                        gl_Position = ftransform();  
                    }  
                ");
            bool status = vertexShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + vertexShader.GetErrorMessage());
            }

            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
               uniform sampler2D texture;
               uniform sampler2D mask;
               uniform sampler1D lut;
                             
               uniform float backMin;
               uniform float backMax;
               uniform float colorMin;
               uniform float colorMax;

               uniform float red;
               uniform float green;
               uniform float blue;

               uniform float hue;
               uniform float saturation;
               uniform float value;

               uniform float brightness;
               uniform float generalMin;
               uniform float generalMax;

               vec3 rgb2hsv(vec3 c)
               {
                  vec4 K = vec4(0.0, -1.0 / 3.0, 2.0 / 3.0, -1.0);
                  vec4 p = mix(vec4(c.bg, K.wz), vec4(c.gb, K.xy), step(c.b, c.g));
                  vec4 q = mix(vec4(p.xyw, c.r), vec4(c.r, p.yzx), step(p.x, c.r));

                  float d = q.x - min(q.w, q.y);
                  float e = 1.0e-10;
                  return vec3(abs(q.z + (q.w - q.y) / (6.0 * d + e)), d / (q.x + e), q.x);
               }

               vec3 hsv2rgb(vec3 c)
               {
                  vec4 K = vec4(1.0, 2.0 / 3.0, 1.0 / 3.0, 3.0);
                  vec3 p = abs(fract(c.xxx + K.xyz) * 6.0 - K.www);
                  return c.z * mix(K.xxx, clamp(p - K.xxx, 0.0, 1.0), c.y);
               }

                void main(void)   
                {  
                   float temp = texture2D(texture, gl_TexCoord[0].st).a + (texture2D(texture, gl_TexCoord[0].st).r / 256.0);
                   bool is_ir = (texture2D(texture, gl_TexCoord[0].st).a > 0.0 && texture2D(texture, gl_TexCoord[0].st).a < 1.0 && 
                        texture2D(texture, gl_TexCoord[0].st).r == texture2D(texture, gl_TexCoord[0].st).g && 
                        texture2D(texture, gl_TexCoord[0].st).g == texture2D(texture, gl_TexCoord[0].st).b && temp > 0.34 && temp < 0.72);
                   float px = clamp((temp - colorMin) / (colorMax - colorMin) , -0.05, 1.05);
                   float back = clamp((temp - backMin) / (backMax - backMin) , -0.05, 1.05);
                   bool clamped = (px == -0.05 || px == 1.05);
                   vec4 color  = (is_ir) ?  (clamped) ? vec4(back, back, back, 1.0) : texture1D(lut, px) : texture2D(texture, gl_TexCoord[0].st);
                   vec4 colorm = texture2D(mask, gl_TexCoord[0].st);
                    
                   vec3 hsv = rgb2hsv(color.rgb);
                   hsv.r *= hue;
                   hsv.g *= saturation;
                   hsv.b *= value;

                   gl_FragColor.rgb = (clamped) ? clamp( brightness * (hsv2rgb(hsv) - generalMin) / (generalMax - generalMin), 0.0, 1.0) 
                        : clamp(hsv2rgb(hsv), 0.0, 1.0);
                   gl_FragColor.a = (is_ir) ? (clamped) ? colorm.a : 1.0 : colorm.a;
                }  
            ");
            // The fragment source computes temp and is_ir as IrValues does. A passing pixel inside
            // the px bounds gets a lut color and alpha 1.0. A passing pixel at a bound shows gray
            // from back, which is temp normalized over backMin..backMax and clamped the same way.
            // Failing pixels keep the sampled texture color. The brightness stretch depends only
            // on clamped, which is computed from px for every pixel, so a failing pixel outside
            // the window gets it too. Alpha comes from the mask except for in-range passing
            // pixels.
            status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            // Example with colorMin 0.4, colorMax 0.6, backMin 0.34, backMax 0.72: a passing pixel
            // with temp 0.5 gives px 0.5, a lut color and alpha 1. With temp 0.65, px is 1.25,
            // clamped to 1.05, so the pixel shows gray back = 0.31/0.38 ≈ 0.816.
            ShaderProgram program = new ShaderProgram(new List<Shader> { vertexShader, fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            //add lut to shader
            program.AddParameter("lut", ColorLookUpTexture.getInstance());

            return program;
        }

        /// <summary>
        /// 16bitColoring: decodes temp = a + r/256 like IrValues but applies no test, and shows the
        /// windowed value as gray.
        /// </summary>
        private static ShaderProgram Create16bitColoringShader()
        {
            //vertex shader
            Shader vertexShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader,
                @"
                    void main (void)   
                    {     
                        gl_TexCoord[0] = gl_MultiTexCoord0;  
                        gl_Position = ftransform();  
                    }  
                ");
            bool status = vertexShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + vertexShader.GetErrorMessage());
            }

            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
               uniform sampler2D texture;
               uniform sampler2D mask;
               uniform sampler1D lut;
                             
               uniform float colorMin;
               uniform float colorMax;

               uniform float red;
               uniform float green;
               uniform float blue;

               uniform float hue;
               uniform float saturation;
               uniform float value;

               uniform float brightness;
               uniform float generalMin;
               uniform float generalMax;

               vec3 rgb2hsv(vec3 c)
               {
                  vec4 K = vec4(0.0, -1.0 / 3.0, 2.0 / 3.0, -1.0);
                  vec4 p = mix(vec4(c.bg, K.wz), vec4(c.gb, K.xy), step(c.b, c.g));
                  vec4 q = mix(vec4(p.xyw, c.r), vec4(c.r, p.yzx), step(p.x, c.r));

                  float d = q.x - min(q.w, q.y);
                  float e = 1.0e-10;
                  return vec3(abs(q.z + (q.w - q.y) / (6.0 * d + e)), d / (q.x + e), q.x);
               }

               vec3 hsv2rgb(vec3 c)
               {
                  vec4 K = vec4(1.0, 2.0 / 3.0, 1.0 / 3.0, 3.0);
                  vec3 p = abs(fract(c.xxx + K.xyz) * 6.0 - K.www);
                  return c.z * mix(K.xxx, clamp(p - K.xxx, 0.0, 1.0), c.y);
               }

                void main(void)   
                {  
                   float temp = texture2D(texture, gl_TexCoord[0].st).a + (texture2D(texture, gl_TexCoord[0].st).r / 256.0);
                   float px = clamp((temp - colorMin) / (colorMax - colorMin) , -0.05, 1.05);
                   vec4 color  = vec4(px, px, px, 1.0);
                   vec4 colorm = texture2D(mask, gl_TexCoord[0].st);
                    
                   vec3 hsv = rgb2hsv(color.rgb);
                   hsv.r *= hue;
                   hsv.g *= saturation;
                   hsv.b *= value;

                   gl_FragColor.rgb = clamp( brightness * (hsv2rgb(hsv) - generalMin) / (generalMax - generalMin), 0.0, 1.0);
                   gl_FragColor.a = colorm.a;
                }  
            ");
            // The fragment source uses px, the same colorMin..colorMax window clamped to
            // -0.05..1.05, directly as a gray level. The HSV factors and the brightness stretch
            // then apply to every pixel, with alpha from the mask. Example: a = 0.5, r = 0.5 gives
            // temp ≈ 0.501953. With colorMin 0.4 and colorMax 0.6, px ≈ 0.509766. With all factors
            // 1, generalMin 0 and generalMax 1, the gray stays ≈ 0.509766, and a px of -0.05 ends
            // at 0 after the final clamp.
            status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            ShaderProgram program = new ShaderProgram(new List<Shader> { vertexShader, fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            program.AddParameter("lut", ColorLookUpTexture.getInstance());

            return program;
        }

        /// <summary>
        /// BlendMode: the fragment writes the BlendImage sample taken at texture coordinate set 1.
        /// </summary>
        private static ShaderProgram CreateBlendModeShader()
        {
            //vertex shader
            Shader vertexShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader,
                @"
                void main()
                {
                    gl_TexCoord[0] = gl_MultiTexCoord0;
                    gl_TexCoord[1] = gl_MultiTexCoord1;
                    gl_Position = ftransform();
                }
                ");
            // This vertex source also forwards gl_MultiTexCoord1, which the fragment stage reads
            // through gl_TexCoord[1], so each sampler is addressed with its own coordinates.
            bool status = vertexShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + vertexShader.GetErrorMessage());
            }

            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
               uniform sampler2D BaseImage;
               uniform sampler2D BlendImage;

               void main()
               {
                  vec4 color = texture2D(BaseImage,gl_TexCoord[0].st);
                  color = texture2D(BlendImage, gl_TexCoord[1].st);
                  gl_FragColor = color;
                }
            ");
            status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            ShaderProgram program = new ShaderProgram(new List<Shader> { vertexShader, fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            return program;
        }

        /// <summary>
        /// AlphaBlending: keeps RGB from texture at coordinate set 0 and replaces alpha with the
        /// alpha of the alpha sampler at set 1, so opacity comes from the second texture. Both
        /// samplers are declared in one sampler2D uniform statement.
        /// </summary>
        private static ShaderProgram CreateAlphaBlendingShader()
        {
            //vertex shader
            Shader vertexShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.VertexShader,
                @"
                void main()
                {
                    gl_TexCoord[0] = gl_MultiTexCoord0;
                    gl_TexCoord[1] = gl_MultiTexCoord1;
                    gl_Position = ftransform();
                }
                ");
            bool status = vertexShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + vertexShader.GetErrorMessage());
            }

            //fragment shader
            Shader fragmentShader = new Shader(OpenTK.Graphics.OpenGL.ShaderType.FragmentShader,
            @"
                    uniform sampler2D texture,alpha;

                    void main()
                    {
                        vec4 color = texture2D(texture,gl_TexCoord[0].st);
                        color.a = texture2D(alpha, gl_TexCoord[1].st).a;
                        gl_FragColor = color;
                    }
                ");
            status = fragmentShader.Init();
            if (!status)
            {
                throw new System.InvalidOperationException("error compiling shader : " + fragmentShader.GetErrorMessage());
            }

            ShaderProgram program = new ShaderProgram(new List<Shader> { vertexShader, fragmentShader });
            if (!program.Init())
            {
                throw new System.InvalidOperationException("could not link shader program : " + program.GetErrorMessage());
            }

            return program;
        }
    }
}
