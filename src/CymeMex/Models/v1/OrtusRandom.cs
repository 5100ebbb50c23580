/*
 * Deterministic pseudo-random generator: five 64-bit state words are seeded from one value and
 * advanced by shift-and-xor steps, so the same seed or saved state reproduces the same sequence.
 * The default constructor seeds from a shared System.Random and the clock. The archive methods
 * save and restore the exact state and draw count.
 */
using System;

namespace CymeMex.Models.v1 {
    /// <summary>
    /// Centralized random number generator used for Ortus-specific random number needs like shuffling and other pseudo-random number needs. 
    /// </summary>
    [System.Serializable]
    public class OrtusRandom : IModelArchivable {
        /// <summary>
        /// Shared by all instances; its only use is making time-based seeds in the default
        /// constructor.
        /// </summary>
        private static System.Random random;

        private ulong seed;

        public ulong Seed { get { return seed; } }
        public int Index { get; internal set; }
        
        /// <summary>
        /// Psuedorandom value between [0.0, 1.0)
        /// </summary>
        public static float Value {
            get {
                ulong mod = 10000;
                OrtusRandom random = new OrtusRandom();
                // Each read builds a fresh time-seeded generator. For example, a Next() of 123456
                // gives 3456 / 10000 = 0.3456, so results are multiples of 0.0001.
                return (float)(random.Next() % mod) / (float)mod;
            }
        }

        ulong p = 16807, k = 2147483647;

        ulong x;
        ulong y;
        ulong z;
        ulong w;
        ulong v;

        public OrtusRandom() {
            if (random == null) {
                random = new System.Random();
            }
            SetUp((ulong)(random.Next() * DateTime.Now.Ticks));
        }

        public OrtusRandom(ulong seed) {
            if (random == null) {
                random = new System.Random();
            }
            SetUp(seed);
        }

        public OrtusRandom (ModelArchive archive) {}

        private void SetUp(ulong seed) {
            this.seed = seed;
            x = seed;

            // Each state word is the previous one times p modulo k; a seed of 1 gives y = 16807
            // and z = 282475249.
            y = (x * p) % k;
            z = (y * p) % k;
            w = (z * p) % k;
            v = (v * p) % k;
            Index = 0;
        }
        
        public ulong Next() {
            // Index counts draws since SetUp, so it records how far the sequence has advanced.
            Index++;

            var t = x ^ (x >> 7);
            x = y;
            y = z;
            z = w;
            w = v;
            v = (v ^ (v << 6)) ^ (t ^ (t << 13));
            // The multiplication wraps modulo 2^64 because C# ulong arithmetic is unchecked by
            // default.
            return (y + y + 1) * v;
        }

        public ulong Next(ulong mod) {
            return Next() % mod;
        }

        public int Next(int mod) {
            // A negative mod makes Convert.ToUInt64 throw OverflowException, and a zero mod throws
            // DivideByZeroException in Next(ulong).
            return Convert.ToInt32(Next(Convert.ToUInt64(mod)));
        }

        public void EncodeWithArchive(ModelArchive archive) {
            archive.EncodeIntForKey("i", Index);
            // The ulong values are written as decimal strings and parsed back with
            // Convert.ToUInt64 on decode.
            archive.EncodeStringForKey("seed", seed.ToString());
            archive.EncodeStringForKey("x", x.ToString());
            archive.EncodeStringForKey("y", y.ToString());
            archive.EncodeStringForKey("z", z.ToString());
            archive.EncodeStringForKey("w", w.ToString());
            archive.EncodeStringForKey("v", v.ToString());
        }

        public void DecodeWithArchive(ModelArchive archive) {
            // Restoring Index along with the state words lets a reloaded generator continue
            // exactly where it was saved.
            Index = archive.DecodeIntForKey("i");
            seed = Convert.ToUInt64(archive.DecodeStringForKey("seed"));
            x = Convert.ToUInt64(archive.DecodeStringForKey("x"));
            y = Convert.ToUInt64(archive.DecodeStringForKey("y"));
            z = Convert.ToUInt64(archive.DecodeStringForKey("z"));
            w = Convert.ToUInt64(archive.DecodeStringForKey("w"));
            v = Convert.ToUInt64(archive.DecodeStringForKey("v"));
        }
    }
}
