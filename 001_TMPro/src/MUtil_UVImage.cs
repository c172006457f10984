/*
 * Draws the UV layout of one submesh as a wireframe into a new texture and hands the PNG bytes to
 * a save function the caller supplies. createFromMesh scales each triangle's UV corners to pixel
 * coordinates and draws its three sides with a Bresenham line routine, which sets pixels through
 * plot in lineColor.
 */
using UnityEngine;

public class MUtil_UVImage {

	public MUtil_UVImage(){
	}
    public static void createFromMesh(Mesh m, int submeshIdx, int width, int height, string path, FileSaveFunction fileSaveFunction, UVType uvType = UVType.uv){
        int[] tris = m.GetTriangles(submeshIdx);
        Vector2[] uv;
        if(uvType == UVType.uv)
            uv = m.uv;
        else if(uvType == UVType.uv1)
            uv = m.uv2;
        else
            uv = m.uv2;
        // The bounds start at 0..1, so only UVs outside that square widen them and trigger the
        // warning.
        float minX = 0, minY = 0, maxX = 1, maxY = 1;
        for(int t = 0; t < tris.Length; t++){
            if(uv[tris[t]].x < minX)
                minX = uv[tris[t]].x;
            if(uv[tris[t]].y < minY)
                minY = uv[tris[t]].y;
            if(uv[tris[t]].x > maxX)
                maxX = uv[tris[t]].x;
            if(uv[tris[t]].y > maxY)
                maxY = uv[tris[t]].y;
        }
        if(minX < 0 || minY < 0 || maxX > 1 || maxY > 1 ){
            Debug.LogWarning("This mesh has UVs in the range " + minX + "," + minY + " .. " + maxX + "," + maxY + " that are outside the range 0,0 .. 1,1. The generated texture is only 0,0 to 1,1 portion of this space. This texture will tile across the UV space.");
        }
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);//generate new texture with specified size
        for(int t = 0; t < tris.Length; t+= 3){

            // Scaling by width minus one puts u = 1 on the last column: with width 256, u = 0.5
            // gives floor(127.5) = 127.
            int x0 = (int)Mathf.Floor(uv[tris[t]].x*(width-1));//turn the U coord into x coord
            int x1 = (int)Mathf.Floor(uv[tris[t+1]].x*(width-1));
            int x2 = (int)Mathf.Floor(uv[tris[t+2]].x*(width-1));
            int y0 = (int)Mathf.Floor(uv[tris[t]].y*(height-1));//grab v from 0-1 to scale it to relate to the texture size
            int y1 = (int)Mathf.Floor(uv[tris[t+1]].y*(height-1));
            int y2 = (int)Mathf.Floor(uv[tris[t+2]].y*(height-1));

            drawline(tex, x0,y0,x1,y1);//draw using uv coordinates
            drawline(tex, x1,y1,x2,y2);
            drawline(tex, x2,y2,x0,y0);
        }
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        string p = path;
        fileSaveFunction(p, bytes);
    }
    /// <summary>
    /// RGB24 stores no alpha, so only the colour part of this value reaches the texture.
    /// </summary>
    static Color lineColor = new Color(1f, 0.2f, 0.2f, 0.2f);

    /// <summary>
    /// The caller decides how the bytes are stored; the path is passed through unchanged.
    /// </summary>
    public delegate void FileSaveFunction(string pth, byte[] bytes);

    private static void Swap<T>(ref T lhs, ref T rhs)
    {
        T temp;
        temp = lhs;
        lhs = rhs;
        rhs = temp;
    }

    public static bool plot(Texture2D t, int x, int y){//plots a single pixel
        if(x>=0 && x < t.width && y >= 0 && y < t.height)//just skip things that would draw outside the texture
		t.SetPixel(x,y,lineColor);
		return true;//possibly used later for early out 
	}
    public static void drawline(Texture2D t,int x0, int y0, int x1, int y1) // Bresenham
    {
        // Steep lines are transposed so the loop always walks the longer axis, and the endpoints
        // are ordered so x rises; plot swaps the coordinates back.
        bool steep = Mathf.Abs(y1 - y0) > Mathf.Abs(x1 - x0);
        if (steep)
        {
            Swap<int>(ref x0, ref y0);
            Swap<int>(ref x1, ref y1);
        }

        if (x0 > x1)
        {
            Swap<int>(ref x0, ref x1);
            Swap<int>(ref y0, ref y1);
        }

        int dX = (x1 - x0);
        int dY = Mathf.Abs(y1 - y0);
        // Trace for (0,0) to (4,2): dX = 4, dY = 2, err starts at 2, and the pixels are (0,0),
        // (1,0), (2,1), (3,1), (4,2), with y stepping each time err drops below zero.
        int err = (dX / 2);
        int ystep = (y0 < y1 ? 1 : -1);
        int y = y0;

        for (int x = x0; x <= x1; ++x)
        {
            if (!(steep ? plot(t, y, x) : plot(t, x, y))) return;
            err = err - dY;
            if (err < 0)
            {
                y += ystep;
                err += dX;
            }
        }
    }

}
