/*
 * Renders the assigned camera once into a 1080x1080 temporary render texture, copies the pixels
 * into a readable texture, encodes them as PNG and writes the file into a Paintings folder under
 * the application data path. The temporary texture is kept in a field between captures. It is
 * released on the next capture or when the component is destroyed.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Unity Render拍照
/// </summary>
public class PlayerImageExporter : MonoBehaviour
{
    public Camera theCamera;
    private RenderTexture renderTexture;

    private Camera Camera
    {
        get
        {
            return theCamera;
        }
    }
    public static string PAINTINGS_PATH
    {
        get
        {
            return Application.dataPath + "/Paintings";
        }
    }

    public void Capture()
    {
        // The previous capture's texture goes back to the temporary pool before a new one is
        // requested, so repeated captures do not pile up textures.
        if (renderTexture != null && renderTexture.IsCreated())
            RenderTexture.ReleaseTemporary(renderTexture);

        renderTexture = RenderTexture.GetTemporary(1080, 1080);
        renderTexture.depthStencilFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.D32_SFloat_S8_UInt;
        Camera.targetTexture = renderTexture;

        // ReadPixels reads from whichever render texture is active, so the camera's target is made
        // active for the render and read, and the earlier active texture is put back afterwards.
        var activeRT = RenderTexture.active;
        RenderTexture.active = renderTexture;
        Camera.Render();

        Texture2D image = new Texture2D(Camera.targetTexture.width, Camera.targetTexture.height);
        image.ReadPixels(new Rect(0, 0, Camera.targetTexture.width, Camera.targetTexture.height), 0, 0);
        image.Apply();

        RenderTexture.active = activeRT;

        byte[] bytes = image.EncodeToPNG();
        Destroy(image);

        string folderPath = PAINTINGS_PATH;
        if(!Directory.Exists(folderPath))
            Directory.CreateDirectory(PAINTINGS_PATH);

        // The timestamp only goes down to the second, so two captures within the same second get
        // the same file name and the later write replaces the earlier file.
        File.WriteAllBytes($"{folderPath}/TheaterInTheHead_{DateTime.Now:yyyyMMdd-HHmmss}.png", bytes);
    }

    void OnDestroy()
    {
        if(renderTexture != null && renderTexture.IsCreated())
            RenderTexture.ReleaseTemporary(renderTexture);
    }
}
