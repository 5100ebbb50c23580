using UnityEngine;

#if UNITY_5

namespace CymeMex.Store {
    public static class Constants {
        public static string FullGame = "com.cymemex.cymemexapp.FullGame";
    }
}

#endif
