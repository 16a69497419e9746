// Stand-in for MonoGame's effect compiler: mgcb's EffectProcessor needs Wine to build OpenGL
// effects, so this processor packs a plain .glfx source (GLSL shaders plus technique, pass and
// parameter declarations) into the MGFX form (version 11, OpenGL profile) that MonoGame 3.8.6's
// Effect reads on DesktopGL. Import the source with MonoGame's EffectImporter. Statements, one a line:
//   # comment
//   param float|float2|float3|float4 <name> [default values]
//   param texture <name> [point|linear clamp|wrap]   (no sampler state: the device's stays)
//   technique <name>
//   pass <name> [vertex=<shader>] [pixel=<shader>]   (no vertex shader: the bound one stays,
//                                                     e.g. SpriteBatch's, whose outputs are
//                                                     varying vec4 vFrontColor and vTexCoord0)
//   shader vertex|pixel <name>, then its GLSL 1.10 lines, then a line "end"
// A shader uses parameters by name, undeclared: each number it names gets one register of the
// uniform array vs_uniforms_vec4 / ps_uniforms_vec4 through a #define, each texture a sampler2D
// (texture units in declaration order). Vertex attributes are named by usage and index, e.g.
// "attribute vec4 TextureCoordinate0;"; a vertex shader applies MonoGame's "uniform vec4 posFixup".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace DordeRa.Pipeline
{
    /// <summary>
    /// Builds an Effect (MGFX bytes for DesktopGL) from a .glfx source.
    /// </summary>
    [ContentProcessor(DisplayName = "GLSL Effect - DordeRa")]
    public class GlslEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        /// <summary>
        /// VertexElementUsage names in enum order.
        /// </summary>
        private static readonly string[] Usages = { "Position", "Color", "TextureCoordinate", "Normal" };
        private static readonly string[] Swizzles = { "", ".x", ".xy", ".xyz", "" };

        private class Param
        {
            public string Name;
            public int Columns;
            public float[] Data;
            public string[] State;
        }

        private class Shader
        {
            public string Name;
            public bool IsVertex;
            public string Body;
        }

        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            var parameters = new List<Param>();
            var shaders = new List<Shader>();
            var techniques = new List<KeyValuePair<string, List<string[]>>>();
            string[] lines = input.EffectCode.Replace("\r", "").Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string[] t = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0 || t[0].StartsWith("#"))
                {
                    continue;
                }
                if (t[0] == "param" && t[1] == "texture")
                {
                    parameters.Add(new Param { Name = t[2], State = t.Skip(3).ToArray() });
                }
                else if (t[0] == "param")
                {
                    int columns = t[1] == "float" ? 1 : int.Parse(t[1].Substring(5));
                    var data = new float[columns];
                    for (int c = 3; c < t.Length; c++)
                    {
                        data[c - 3] = float.Parse(t[c], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    parameters.Add(new Param { Name = t[2], Columns = columns, Data = data });
                }
                else if (t[0] == "technique")
                {
                    techniques.Add(new KeyValuePair<string, List<string[]>>(t[1], new List<string[]>()));
                }
                else if (t[0] == "pass")
                {
                    techniques.Last().Value.Add(t);
                }
                else if (t[0] == "shader")
                {
                    var text = new StringBuilder();
                    while (lines[++i].Trim() != "end")
                    {
                        text.Append(lines[i]).Append('\n');
                    }
                    shaders.Add(new Shader { Name = t[2], IsVertex = t[1] == "vertex", Body = text.ToString() });
                }
                else
                {
                    throw new InvalidContentException("Unknown statement: " + lines[i], input.Identity);
                }
            }

            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);

            // One constant buffer for each shader that names numeric parameters.
            var used = shaders.Select(s => parameters.Where(p => Regex.IsMatch(s.Body, @"\b" + p.Name + @"\b")).ToList()).ToList();
            var numeric = used.Select(u => u.Where(p => p.Data != null).ToList()).ToList();
            w.Write(numeric.Count(n => n.Count > 0));
            for (int s = 0; s < shaders.Count; s++)
            {
                if (numeric[s].Count > 0)
                {
                    w.Write(Prefix(shaders[s]) + "_uniforms_vec4");
                    w.Write((short)(16 * numeric[s].Count));
                    w.Write(numeric[s].Count);
                    for (int r = 0; r < numeric[s].Count; r++)
                    {
                        w.Write(parameters.IndexOf(numeric[s][r]));
                        w.Write((ushort)(16 * r));
                    }
                }
            }

            w.Write(shaders.Count);
            int buffer = 0;
            for (int s = 0; s < shaders.Count; s++)
            {
                var head = new StringBuilder();
                string array = Prefix(shaders[s]) + "_uniforms_vec4";
                if (numeric[s].Count > 0)
                {
                    head.Append("uniform vec4 " + array + "[" + numeric[s].Count + "];\n");
                }
                for (int r = 0; r < numeric[s].Count; r++)
                {
                    head.Append("#define " + numeric[s][r].Name + " " + array + "[" + r + "]" + Swizzles[numeric[s][r].Columns] + "\n");
                }
                var textures = used[s].Where(p => p.Data == null).ToList();
                foreach (Param p in textures)
                {
                    head.Append("uniform sampler2D " + p.Name + ";\n");
                }
                byte[] code = Encoding.ASCII.GetBytes(head + shaders[s].Body);

                w.Write(shaders[s].IsVertex);
                w.Write(Path.GetFileName(input.Identity.SourceFilename));
                w.Write(shaders[s].Name);
                w.Write(code.Length);
                w.Write(code);
                w.Write((byte)textures.Count);
                for (int slot = 0; slot < textures.Count; slot++)
                {
                    string[] state = textures[slot].State;
                    w.Write((byte)0);
                    w.Write((byte)slot);
                    w.Write((byte)slot);
                    w.Write(state.Length == 2);
                    if (state.Length == 2)
                    {
                        byte address = (byte)(state[1] == "clamp" ? 1 : 0);
                        w.Write(new byte[] { address, address, address, 0, 0, 0, 0 });
                        w.Write((byte)(state[0] == "point" ? 1 : 0));
                        w.Write(4);
                        w.Write(0);
                        w.Write(0f);
                    }
                    w.Write(textures[slot].Name);
                    w.Write((byte)parameters.IndexOf(textures[slot]));
                }
                w.Write((byte)(numeric[s].Count > 0 ? 1 : 0));
                if (numeric[s].Count > 0)
                {
                    w.Write((byte)buffer++);
                }
                var attributes = Regex.Matches(shaders[s].Body, @"attribute\s+\w+\s+([A-Za-z]+)(\d+)\s*;");
                w.Write((byte)attributes.Count);
                foreach (Match m in attributes)
                {
                    w.Write(m.Groups[1].Value + m.Groups[2].Value);
                    w.Write((byte)Array.IndexOf(Usages, m.Groups[1].Value));
                    w.Write(byte.Parse(m.Groups[2].Value));
                    w.Write((short)0);
                }
            }

            w.Write(parameters.Count);
            foreach (Param p in parameters)
            {
                bool texture = p.Data == null;
                w.Write((byte)(texture ? 3 : p.Columns == 1 ? 0 : 1));
                w.Write((byte)(texture ? 7 : 3));
                w.Write(p.Name);
                w.Write("");
                w.Write(0);
                w.Write((byte)(texture ? 0 : 1));
                w.Write((byte)p.Columns);
                w.Write(0);
                w.Write(0);
                foreach (float f in p.Data ?? new float[0])
                {
                    w.Write(f);
                }
            }

            w.Write(techniques.Count);
            foreach (var technique in techniques)
            {
                w.Write(technique.Key);
                w.Write(0);
                w.Write(technique.Value.Count);
                foreach (string[] pass in technique.Value)
                {
                    w.Write(pass[1]);
                    w.Write(0);
                    w.Write(ShaderIndex(shaders, pass, "vertex="));
                    w.Write(ShaderIndex(shaders, pass, "pixel="));
                    w.Write(false);
                    w.Write(false);
                    w.Write(false);
                }
            }
            w.Flush();
            byte[] body = stream.ToArray();

            // Header: "MGFX", version 11, profile 0 (OpenGL), a key that tells effects apart in
            // MonoGame's effect cache; the tail repeats the signature.
            uint key = 2166136261;
            foreach (byte b in body)
            {
                key = (key ^ b) * 16777619;
            }
            var result = new MemoryStream();
            var o = new BinaryWriter(result);
            o.Write(Encoding.ASCII.GetBytes("MGFX"));
            o.Write((byte)11);
            o.Write((byte)0);
            o.Write(key);
            o.Write(body);
            o.Write(Encoding.ASCII.GetBytes("MGFX"));
            o.Flush();
            return new CompiledEffectContent(result.ToArray());
        }

        private static string Prefix(Shader shader)
        {
            return shader.IsVertex ? "vs" : "ps";
        }

        private static int ShaderIndex(List<Shader> shaders, string[] pass, string option)
        {
            string name = pass.Where(x => x.StartsWith(option)).Select(x => x.Substring(option.Length)).FirstOrDefault();
            return name == null ? -1 : shaders.FindIndex(s => s.Name == name);
        }
    }
}
