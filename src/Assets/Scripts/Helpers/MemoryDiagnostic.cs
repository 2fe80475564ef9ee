using UnityEngine;

using UnityEngine.Profiling;


/// <summary>
/// Memory diagnostic.
/// </summary>
public class MemoryDiagnostic 
{
	/// <summary>
	/// Gets the used memory.
	/// </summary>
	/// <returns>The used memory.</returns>
	public static double GetUsedMemory(){ return 0; }

    /// <summary>
    /// Gets the free memory.
    /// </summary>
    /// <returns>The free memory.</returns>
    public static double GetFreeMemory(){ return 0; }

    /// <summary>
    /// Gets the textures memory usage.
    /// </summary>
    /// <returns>The textures memory usage.</returns>
    public static int GetTexturesMemoryUsage()
    {
        // Calculate used memory for all textures
        int totalSize = 0;

        // FindObjectsOfTypeAll returns every loaded instance, including assets and hidden or
        // inactive objects, not only those in the scene.
        UnityEngine.Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture2D));

        foreach (Object tex in textures)
        {
            totalSize += Profiler.GetRuntimeMemorySize(tex);
        }

        // Calculate used memory for all render textures
        UnityEngine.Object[] renderTextures = Resources.FindObjectsOfTypeAll(typeof(RenderTexture));

        foreach (Object tex in renderTextures)
        {
            totalSize += Profiler.GetRuntimeMemorySize(tex);
        }
        
        return totalSize;
    }

    /// <summary>
    /// Logs the textures memory usage.
    /// </summary>
    /// <param name="sortBySize">If set to <c>true</c> sort by size.</param>
    /// <param name="fileToWrite">File to write.</param>
    public static void LogTexturesMemoryUsage(bool sortBySize = false, string fileToWrite = null) 
    {
        // Log used memory for all textures
        UnityEngine.Object[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture2D));

        foreach (Object obj in textures)
        {
            // The search was by this type, so the cast always succeeds.
            Texture2D tex = obj as Texture2D;
            string txt = "tex: " + obj.name + " " + tex.width + "x" + tex.height + " (" + tex.format + ")" + 
                " size: " + FormatMemorySize(Profiler.GetRuntimeMemorySize(tex));

            Debug.Log(txt);
        }

        // Log used memory for all render textures
        UnityEngine.Object[] renderTextures = Resources.FindObjectsOfTypeAll(typeof(RenderTexture));

        foreach (Object obj in renderTextures)
        {
            RenderTexture tex = obj as RenderTexture;
            string txt = "rdr_tex: " + obj.name + " " + tex.width + "x" + tex.height + " (" + tex.format + ")" + 
                " size: " + FormatMemorySize(Profiler.GetRuntimeMemorySize(tex));

            Debug.Log(txt);
        }
    }

    /// <summary>
    /// Formats the size of the memory.
    /// </summary>
    /// <returns>The memory size.</returns>
    /// <param name="memSize">Mem size.</param>
    public static string FormatMemorySize(int memSize)
    {
        // Format size value into bytes, kilobytes or megabytes
        if (memSize < (1 << 10)) 
        {
            return memSize.ToString() + " B";
        } 
        else if (memSize <= (1 << 19))
        {
            // The shift truncates, e.g. 1535 gives "1 KB" and 524288 (1 << 19) gives "512 KB".
            return (memSize >> 10).ToString() + " KB";
        } 
        else 
        {
            // Sizes above 512 KB get two decimals in MB, e.g. 524289 gives "0.50 MB"; the decimal
            // separator follows the current culture.
            return string.Format("{0:F2}", (memSize / (float)(1 << 20))) + " MB";
        }
    }
}
