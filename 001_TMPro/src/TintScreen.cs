/*
 * Post-processes the camera image through a material built from an overlay-blend shader found by
 * name, tinted with a colour. It can optionally draw a texture in place of the camera image. The
 * material is created lazily on first use, and the component also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TintScreen : MonoBehaviour 
{
    private const string shaderName = "FoM/OverlayBlend";
    [SerializeField]
    private Shader shader;
    [SerializeField]
    private Material material;

    public Color color;
    [SerializeField]
    private bool m_hasTexture = false;

    void Start () 
    {
        shader = Shader.Find(shaderName);
    }

    private Material Material
    {
        get 
        {
            if (!material)
            {
                material = new Material (Shader);
                // HideAndDontSave keeps the generated material out of the hierarchy and out of the
                // saved scene.
                material.hideFlags = HideFlags.HideAndDontSave;
                SetColor(color);
            }
            return material; 
        }
    }

    private Shader Shader
    {       
        get 
        {
            if (!shader)
            {
                shader = Shader.Find(shaderName);
            }
            return shader; 
        }
    }

    public void SetColor(Color color)
    {
        this.color = color;

        Material.color = color;
    }

    public void SetTexture(Texture texture)
    {
        m_hasTexture = true;

        Material.mainTexture = texture;
    }

    public void SetMaterial(Material material)
    {
        m_hasTexture = true;

        this.material = material;
    }

    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
        // Reapplied every frame so that direct writes to the public color field, such as the
        // flash's alpha, take effect.
        Material.color = color;
        if (m_hasTexture)
        {
            // With a texture or a replacement material set, the material's main texture is drawn
            // and the camera's source image is not used.
            Graphics.Blit(Material.mainTexture, destination, Material);
        }
        else
        {
            Graphics.Blit(source, destination, Material);
        }
 
    }
}
