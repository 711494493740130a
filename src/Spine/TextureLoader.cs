/*
 * Loads an AtlasPage from a path; Unload accepts any System.Object as the texture.
 */
using System;

namespace Spine
{
    public interface TextureLoader
    { 
        void Load (AtlasPage page, String path);

        void Unload (Object texture);
    }
}
