/*
 * Unpacks a zipped project archive into the current project directory, reporting percent progress,
 * and checks whether the unpacked project may run on this machine. Extract wipes and recreates the
 * target directory, then writes each entry. Font entries go into one flat Fonts folder, and every
 * other entry goes through a path check that keeps it inside that directory. CheckLicense and
 * CheckSubscriptionAsync read their files from the same directory that Extract fills.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Ionic.Zip;
using Newtonsoft.Json;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Common;
using SpCommon;

namespace SimplePackingDesktop.Data
{
    public class ProgressEventArgs : EventArgs
    {
        public readonly int Progress;
        public readonly string Message;

        public ProgressEventArgs(string message, int progress)
        {
            Message = message;
            Progress = progress;
        }
    }

    public class DoneEventArgs : EventArgs
    {
        public readonly bool IsOk;
        public readonly Exception Exception;
        public readonly string Message;
        public DoneEventArgs(bool isOK, Exception exp, string message)
        {
            this.IsOk = isOK;
            this.Exception = exp;
            this.Message = message;
        }
    }

    /// <summary>
    /// Carries a message meant for the user; GetEntryPath throws it for an entry that would land
    /// outside the target directory.
    /// </summary>
    public class ExtractException : Exception
    {
        public readonly string FriendlyMessage;

        public ExtractException(string friendlyMessage) : base(friendlyMessage)
        {
            FriendlyMessage = friendlyMessage;

        }
    }

    public class Extractor
    {
        private const string PROJECT_FILE_NAME = "project.xml";
        private const string SIGN_FILE_NAME = "sign.json";

        /// <summary>
        /// Public key only, used to verify the signature stored in sign.json.
        /// </summary>
        private const string RSA_PUB_KEY = @"<RSAKeyValue><Modulus>0Yyl4a1WjjXTWXqQDCGgzS1s2PoQLlR5BdgZ7DkmD98JNKdYPJJy4CXEFUwqqUr+4mE/c3RJJJnI/wJFnEEgcpIJyTw4hbT/8+2A2QAKaC6QVpGmuzaZVEQ+OyotL4Hee8dodbAvxmIsM7L6GoBwTkoIaIcTwabdm9zDpAYGHiNjvnjkQes8vtfsX4ubvVBNprChBz4+8CefdKwGpDwGFYkqEJREUtKD1f+uMnc6ORnx3WzZn8WyuzN+7Or7wjTKES13FrhpVnrR75P2NCctqgsdnqbmaCBJWftr2u3O64XdOcldh+shxbc5bAhNT3uq/lEIL2uSIbldroeQLOetFQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        private readonly string m_fileName;
        
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Copied into e.Cancel on each extraction progress callback, so setting it stops the
        /// extraction.
        /// </summary>
        private bool m_abort = false;

        public bool NeedRestart { get; private set; }

        private void OnProgress(string message, int progress)
        {
            Progress?.Invoke(this, new ProgressEventArgs(message, progress));
        }

        public Extractor(string fileName)
        {
            m_fileName = fileName;
        }

        /// <summary>
        /// Deletes any existing project directory with all its contents first, so files from a
        /// previous project do not remain beside the new ones.
        /// </summary>
        void Unzipp()
        {
            OnProgress("Распаковка данных...", 0);
            var targetPath = Utils.CurrentProjectDir;

            if (Directory.Exists(targetPath))
            {
                Directory.Delete(targetPath, true);
            }

            Directory.CreateDirectory(targetPath);
            using (var zipFile = new ZipFile(m_fileName, Encoding.UTF8))
            {
                zipFile.AlternateEncodingUsage = ZipOption.AsNecessary;

                var total = zipFile.Entries.Sum(x => x.UncompressedSize);
                long current = 0;
                long done = 0;

                zipFile.ExtractProgress += (sender, e) =>
                {
                    e.Cancel = m_abort;
                    // BytesTransferred is the current entry's bytes so far, and 0 once it is
                    // extracted, when its size is added to the bytes done.
                    if (e.EventType == ZipProgressEventType.Extracting_AfterExtractEntry)
                        done += e.CurrentEntry.UncompressedSize;
                    // Example: entries of 300 and 700 bytes, midway through the second with 350
                    // bytes transferred, give done 300 and current 650, so 650 * 100 / 1000
                    // reports 65%.
                    current = done + e.BytesTransferred;

                    // Multiplies before dividing, in long, so a small fraction does not truncate
                    // to zero before scaling.
                    var progress = current * 100 / total;

                    OnProgress("Распаковка данных...", (int)progress);
                };

                foreach (var zipFileEntry in zipFile.Entries)
                {
                    // Any entry whose name contains "Fonts" (case-sensitive), in any folder, is
                    // stored under Fonts by file name alone. This keeps it inside the target
                    // directory, but two fonts with the same name overwrite each other.
                    if (zipFileEntry.FileName.Contains("Fonts"))
                    {
                        var fonts = Path.Combine(targetPath, "Fonts");
                        if (!Directory.Exists(fonts))
                            Directory.CreateDirectory(fonts);

                        var name = Path.GetFileName(zipFileEntry.FileName);
                        using (var newFile = File.Create(Path.Combine(fonts, name)))
                        {
                            zipFileEntry.Extract(newFile);
                        }
                    }
                    else
                    {
                        using (var newFile = File.Create(GetEntryPath(targetPath, zipFileEntry.FileName)))
                        {
                            zipFileEntry.Extract(newFile);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Resolves the entry against the target directory and throws ExtractException if the
        /// result falls outside it. The appended separator makes a sibling such as C:\proj2 fail
        /// the prefix test for C:\proj. Example: entry ..\x.txt under C:\proj resolves to C:\x.txt,
        /// which does not start with C:\proj\, so it throws.
        /// </summary>
        private static string GetEntryPath(string baseDir, string entryName)
        {
            var basePath = Path.GetFullPath(baseDir);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;

            var fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new ExtractException("Недопустимый путь в архиве: " + entryName);

            return fullPath;
        }

        /// <summary>
        /// Runs synchronously, so progress events are raised on the calling thread before this
        /// returns.
        /// </summary>
        public void Extract()
        {
            Unzipp();
        }

        /// <summary>
        /// Returns true only when sign.json and project.xml both exist, and the SHA-256 of
        /// project.xml equals the hash stored in sign.json. The RSA signature must also verify over
        /// that hash and the device list, and this machine's code must be in the list. Each failed
        /// step returns false, while malformed JSON or Base64 throws instead.
        /// </summary>
        public static bool CheckLicense()
        {
            var projectDir = Utils.CurrentProjectDir;
            var signFile = Path.Combine(projectDir, SIGN_FILE_NAME);
            var projectFile = Path.Combine(projectDir, PROJECT_FILE_NAME);
            
            if (!File.Exists(signFile))
                return false;
            
            if (!File.Exists(projectFile))
                return false;
            
            using (var sha256 = SHA256.Create())
            using (var rsa = RSA.Create())
            {
                rsa.FromXmlString(RSA_PUB_KEY);

                var projectData = File.ReadAllBytes(projectFile);
                var deserialized = JsonConvert.DeserializeObject<SignResultModel>(File.ReadAllText(signFile));
                var projectHash = Convert.FromBase64String(deserialized.ProjectHash);
                
                var computedHash = sha256.ComputeHash(projectData);
                // The length check comes first so that indexing cannot run past the shorter array.
                if (projectHash.Length != computedHash.Length ||
                    !Enumerable.Range(0, projectHash.Length).All(idx => projectHash[idx] == computedHash[idx]))
                    return false;
                
                // The signed text is the Base64 hash string followed by each device, joined with
                // commas: hash H with devices A and B gives "H,A,B". A different order or
                // separator fails verification.
                var data = string.Join(",", ( new[]{ deserialized.ProjectHash } ).Concat(deserialized.Devices));
                var dataBytes = Encoding.UTF8.GetBytes(data);
                
                // PKCS#1 v1.5 padding over SHA-256; the signature must have been made with this
                // same scheme.
                if (!rsa.VerifyData(dataBytes,
                    deserialized.Sign, 
                    HashAlgorithmName.SHA256, 
                    RSASignaturePadding.Pkcs1))
                    return false;
                
                var code = Crypto.RequestCode(Utils.GetUid());
                // Exact, case-sensitive string match of this machine's code against the signed
                // list.
                return deserialized.Devices.Contains(code);
            }
        }

        /// <summary>
        /// Reads the subscription file from the project directory as Base64 text that decodes to a
        /// UTF-8 date string, parsed with the current culture. That date is compared with the time
        /// from ComputerDateTimeProvider. A missing file gives an inactive result that asks for an
        /// editor update, and bad Base64 or an unparsable date throws.
        /// </summary>
        internal static async Task<CheckSubscriptionrResult> CheckSubscriptionAsync()
        {
            var subscriptionLicFileName=Path.Combine(Utils.CurrentProjectDir,"230120251633.dat");
            //Ищем файл с описанием лицензии на подписку
            if (File.Exists(subscriptionLicFileName))
            { 
                var base64=File.ReadAllText(subscriptionLicFileName);

                var bytes = Convert.FromBase64String(base64);

                base64 = Encoding.UTF8.GetString(bytes);

                var dt = DateTime.Parse(base64);
                // проверка по времени ПК
                var computerDate = new ComputerDateTimeProvider();
                using (var cancellationTokenSource=new System.Threading.CancellationTokenSource())
                {
                    var dt_now = await computerDate.GetCurrentDateTimeAsync(cancellationTokenSource.Token);

                    // Strictly later, so the stored moment itself still counts as active.
                    if (dt_now > dt)
                        return new CheckSubscriptionrResult(false, "Подписка истекла");

                    return new CheckSubscriptionrResult(true, "Подписка активна");
                }
            }
            else
            {
                //не нашли файл с лицензиец на подписку - истёк срок действия лицензии
                return new CheckSubscriptionrResult(false, "Обновите редактор SimplePacking и пересоздайте проект данных");
            }
        }


        /// <summary>
        /// Shape of sign.json; Json.NET reads Sign from a Base64 string into the byte array.
        /// </summary>
        public class SignResultModel
        {
            public byte[] Sign { get; set; }
            public string ProjectHash { get; set; }
            public string[] Devices { get; set; }
        }

        /// <summary>
        /// Outcome of the subscription check, with a message to show the user.
        /// </summary>
        public class CheckSubscriptionrResult
        {
            public bool Result { get; private set; }
            public string Message { get; private set; }

            public CheckSubscriptionrResult(bool result, string message)
            {
                Result = result;
                Message = message;
            }
        }
    }
}
