// Stand-in for Unity's post-processing stack v1 (UnityEngine.PostProcessing): the behaviour holds a
// profile whose vignette settings the scripts read and write back. Nothing is rendered.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class PostProcessingProfile : Object
    {
        public VignetteModel vignette = new VignetteModel();
    }

    public class VignetteModel
    {
        public struct Settings
        {
            public Texture mask;
        }

        public Settings settings { get; set; }
    }
}
