// Stand-in for Firebase's app: its dependency check passes at once.
using System.Threading.Tasks;

namespace Firebase
{
    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
