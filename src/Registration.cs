/*
 * Keeps the registration state in static fields backed by a key file beside the executable.
 * StartUp either reads the stored key and code and checks them, or creates a new random key and
 * writes it out. InsertCode checks a user-entered code against the key and saves both only when
 * they match. A code is valid when it equals the digits CalculateCodeFromKey derives from the key.
 */
using System.IO;

namespace FantasyMaps
{
    class Registration
    {
        /// <summary>
        /// The fields are static, so every Registration instance shares one state; nothing here
        /// ever sets Registered back to false.
        /// </summary>
        public static bool Registered = false;
        public static string Code = "";
        public static string Key = "";
        public static string Name = "";

        public Registration()
        {
        }

        protected string GetKeyFileName()
        {
            string path = Program.GetExePath();
            string fname = "registration.dat";
            return System.IO.Path.Combine(path, fname);
        }

        protected string GenerateRandomKeyString()
        {
            string str = "";
            MyRandom r = new MyRandom();

            // The key is always ten characters, each one 'A' shifted by a value from MyRandom.
            for (int i = 0; i < 10; ++i)
            {
                str += (char)('A' + r.Next(21));
            }

            return str;
        }
        protected void WriteAll()
        {
            string name = GetKeyFileName();

            // The key goes on the first line and the code on the second, the layout ReadKeyAndCode
            // expects.
            using (StreamWriter w = new StreamWriter(File.OpenWrite(name)))
            {
                w.WriteLine(Key);
                w.WriteLine(Code);
            }
        }


        public void GenerateKey()
        {
            string name = GetKeyFileName();

            using (StreamWriter w = File.AppendText(name))
            {
                Key = GenerateRandomKeyString();
                w.WriteLine(Key);
            }
        }

        /// <summary>
        /// Sums every character's offset from 'A', then emits one digit per character as (offset +
        /// sum) mod 10, so the code is as long as the key. For example, key "AB" has offsets 0 and
        /// 1 and sum 1, giving digits 1 and 2, so the code is "12". The parameter hides the static
        /// Key field.
        /// </summary>
        public string CalculateCodeFromKey(string Key)
        {
            int i;

            int Sum = 0;

            for (i = 0; i < Key.Length; ++i)
            {
                Sum += Key[i] - 'A';
            }

            string Code = "";

            for (i = 0; i < Key.Length; ++i)
            {
                int val = (int)(((int)Key[i] - (int)'A' + Sum) % 10);
                Code += (char)('0' + val);
            }

            return Code;
        }

        protected void CheckRegistration()
        {
            // An empty key never registers, whatever the code.
            if (Key != "" && CalculateCodeFromKey(Key) == Code)
            {
                Registered = true;
            }
        }

        /// <summary>
        /// The code is written to the file only when it verifies; a wrong code stays in memory
        /// only.
        /// </summary>
        public void InsertCode(string sCode)
        {
            Code = sCode;
            CheckRegistration();
            if (Registered) WriteAll();
        }

        public void ReadKeyAndCode()
        {
            string name = GetKeyFileName();

            string[] strArr = File.ReadAllLines(name);

            // A missing line leaves its field unchanged, and a third line, when present, supplies
            // Name.
            if (strArr.Length > 0) Key = strArr[0];
            if (strArr.Length > 1) Code = strArr[1];
            if (strArr.Length > 2) Name = strArr[2];
        }

        public void StartUp()
        {
            string name = GetKeyFileName();

            if (File.Exists(name))
            {
                ReadKeyAndCode();
                CheckRegistration();
            }
            else
            {
                // On first run a fresh key is written along with whatever Code currently holds, so
                // a code can be entered for it later.
                Key = GenerateRandomKeyString();
                WriteAll();
            }
        }

    }
}
