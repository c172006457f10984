#if UNITY_STANDALONE_OSX || UNITY_STANDALONE_WIN || UNITY_STANDALONE_LINUX

using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using QuavoMex.MinibufferConsole.Extensions;

namespace QuavoMex.MinibufferConsole
{
    [Group(tag = "built-in")]
    public class SVGScreenshot : MonoBehaviour
    {
        public enum Stroke
        {
            Stroke_NONE = 0,
            Stroke_MATCH_FILL = 1,
            Stroke_BLACK = 2,
        }
        public Stroke stroke = Stroke.Stroke_MATCH_FILL;
        public string screenshotDirectory = "~/Desktop";
        private Transform target;
        private string outputFilename;
        public bool openFileAfter = false;

        bool doCapture = false;
        public MinibufferListing minibufferExtensions;


        private void Start()
        {
            Minibuffer.Register(this);
        }

        private void Update()
        {
        }

        void OnDestroy()
        {
            Minibuffer.Unregister(this);
        }

        void OnPostRender()
        {
            if (doCapture)
            {
                doCapture = false;
                DoTakeScreenshot();
            }
        }

        Vector3 ScreenSpace(Camera cam, Vector3 pnt)
        {
            var p = cam.WorldToScreenPoint(pnt);
            p.y = cam.pixelHeight - p.y;
            return p;
        }

        void GatherTriangles(Transform xform, List<SVGTriangle> svgTris, Camera cam)
        {
            Matrix4x4 localToWorld = xform.localToWorldMatrix;
            MeshFilter mesh = xform.gameObject.GetComponent<MeshFilter>();
            if (mesh != null)
            {
                Mesh smesh = mesh.sharedMesh;
                if (smesh != null)
                {
                    List<Vector3> vertices = new List<Vector3>();
                    smesh.GetVertices(vertices);
                    for (int subIdx = 0; subIdx < smesh.subMeshCount; ++subIdx)
                    {
                        int[] indices = smesh.GetTriangles(subIdx);
                        for (int idx = 0; idx < indices.Length / 3; ++idx)
                        {
                            SVGTriangle svgtri = default(SVGTriangle);
                            svgtri.a = ScreenSpace(cam, localToWorld.MultiplyPoint(vertices[indices[idx * 3 + 0]]));
                            svgtri.b = ScreenSpace(cam, localToWorld.MultiplyPoint(vertices[indices[idx * 3 + 1]]));
                            svgtri.c = ScreenSpace(cam, localToWorld.MultiplyPoint(vertices[indices[idx * 3 + 2]]));

                            Vector3 diff1 = new Vector3(svgtri.b.x - svgtri.a.x, svgtri.b.y - svgtri.a.y, 0);
                            Vector3 diff2 = new Vector3(svgtri.c.x - svgtri.b.x, svgtri.c.y - svgtri.b.y, 0);

                            if (Vector3.Cross(diff1, diff2).z > 0)
                            {
                                svgtri.zdepth = Mathf.Max(svgtri.a.z, Mathf.Max(svgtri.b.z, svgtri.c.z));
                                svgtri.color = Color.HSVToRGB(Random.value, 1.0f, 0.7f);
                                svgTris.Add(svgtri);
                            }
                        }
                    }
                }
            }
            foreach (Transform child in xform)
            {
                GatherTriangles(child, svgTris, cam);
            }
        }

        void OutputSVGFile(string svgfilename, Camera cam, List<SVGTriangle> svgTris)
        {
            using (StreamWriter sw = new StreamWriter(svgfilename))
            {
                sw.Write("<svg width=\"{0}\" height=\"{1}\">\n", cam.pixelWidth, cam.pixelHeight);
                foreach (SVGTriangle svgtri in svgTris)
                {
                    string col = string.Format("{0:X2}{1:X2}{2:X2}",
                        (byte)(Mathf.Clamp01(svgtri.color.r) * 255),
                        (byte)(Mathf.Clamp01(svgtri.color.g) * 255),
                        (byte)(Mathf.Clamp01(svgtri.color.b) * 255));
                    string stroke_glyph = string.Empty;
                    switch (this.stroke)
                    {
                    case Stroke.Stroke_BLACK:
                        stroke_glyph = "stroke=\"#000000\"";
                        break;
                    case Stroke.Stroke_MATCH_FILL:
                        stroke_glyph = "stroke=\"#" + col + "\"";
                        break;
                    case Stroke.Stroke_NONE:
                        break;
                    }
                    sw.Write("  <polygon points=\"{0},{1}  {2},{3}  {4},{5}\" fill=\"#{6}\" {7} />\n",
                        svgtri.a.x, svgtri.a.y,
                        svgtri.b.x, svgtri.b.y,
                        svgtri.c.x, svgtri.c.y,
                        col, stroke_glyph);
                }
                sw.Write("</svg>\n");
            }
        }

        [Command("svg-screenshot",
            description = "Render a target object to an SVG file.")]
        public void ScreenshotCommand(
            [Prompt("SVG target object: ",
                    history = "gameobject-svg")]
            GameObject go)
        {
            if (MinibufferExtensions.IsZull(this.screenshotDirectory))
            {
                Minibuffer.instance.Read("Screenshot directory: ", "~", "screenshot-directory", "directory").
                    Then(path => {
                            this.screenshotDirectory = path;
                            this.ScreenshotCommand(go);
                        }).
                    Catch(ex => {});
                return;
            }
            string filename = UnityCommands.GenerateNewFilename(Path.Combine(this.screenshotDirectory, "screenshot-{0}.svg"));
            this.target = go.transform;
            this.doCapture = true;
            this.outputFilename = filename;
        }

        void DoTakeScreenshot()
        {
            Camera cam = Camera.main;
            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            List<SVGTriangle> svgTris = new List<SVGTriangle>();
            this.GatherTriangles(this.target, svgTris, cam);
            svgTris.Sort((SVGTriangle x, SVGTriangle y) =>
                         y.zdepth.CompareTo(x.zdepth));
            for (int idx = 0; idx < svgTris.Count; ++idx)
            {
                SVGTriangle svgTri = svgTris[idx];
                Vector3 cr = (svgTri.a + svgTri.b + svgTri.c) / 3.0f;
                svgTri.color = tex.GetPixel((int)cr.x, tex.height - (int)cr.y);
                svgTris[idx] = svgTri;
            }

            string svgfilename = this.outputFilename ?? (this.target.name + ".svg");
            this.OutputSVGFile(svgfilename, cam, svgTris);
            this.outputFilename = null;
            Object.DestroyImmediate(tex);

            Minibuffer.instance.Message("Wrote SVG file: {0}", svgfilename);
            if (this.openFileAfter) {
                Open.Path(svgfilename);
            }
        }
        
        public void RequestScreenshot()
        {
            if (this.target == null)
                return;
            doCapture = true;
        }
    }
}
#endif
