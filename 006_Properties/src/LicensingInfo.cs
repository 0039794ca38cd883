/*
 * Decides at startup whether a product may run, by combining a hashed key store on disk, an online
 * key server and a time-limited demo. The main entry inspects the install folder to tell USB,
 * fixed-disk and net installs apart. It then reconciles a key from productkey.ini with the one in
 * keys.xml, tries each licence provider and finally the host product, and falls back to the popup
 * form when no valid key is found. All state is static and shared: the current product name and
 * secret chosen by the setters drive every hash, XPath lookup and server query, so they must be
 * set before the check, store and demo methods run, and most of those methods throw when either is
 * empty. Results flow out through the static LicenceType and Timeout fields and through
 * KeyInformation.State.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;
using System.Windows.Input;
using System.Threading;
using System.Xml.Serialization;
using System.Resources;
using System.Globalization;
using System.Runtime.InteropServices.ComTypes;
using LicensingNativeMethods;
using IniFiles = PathUtils.IniFilesUtils;

public class LicensingInfo 
{
    /// <summary>
    /// Current product name. It selects the product element in keys.xml, goes into server queries
    /// and demo hashes, and is replaced whenever a loop switches provider.
    /// </summary>
    static string mProductName = "";
    /// <summary>
    /// Current product secret and the salt of the licence key hash. It starts empty, so the guards
    /// in the check methods throw until a setter runs.
    /// </summary>
    static string mProductSecret = "";
    /// <summary>
    /// Host product flags saved by the main entry. CheckNewKey ORs them with Providers to choose
    /// which products to ask the key server about.
    /// </summary>
    internal static LicensingProviders HostProduct = LicensingProviders.None;
    internal static LicensingProviders Providers = LicensingProviders.None;
    /// <summary>
    /// Outcome type and expiry text shared by every check. The main entry copies them into its out
    /// parameters, so a method that returns without setting them passes on whatever an earlier call
    /// left.
    /// </summary>
    internal static LicenceType LicenceType = LicenceType.Unknown;
    internal static string Timeout = "";
    /// <summary>
    /// Two-letter language code cut from the caller's language. The text lookup for the licence
    /// window reads it to pick a translation, with the English entry as fallback.
    /// </summary>
    internal static string mStoredLanguage;

    /// <summary>
    /// Demo length in days: a freshly created demo reports this many days, and DemoDaysLeft
    /// searches this many dates back.
    /// </summary>
    const int DEMO_LENGTH = 15;

    #region Claroapps Windows products

    /// <summary>
    /// Immutable pair of display name and secret for one licensable product.
    /// </summary>
    internal class Product
    {
        public string Name { get; }
        public string Secret { get; }

        public Product(string name, string secret)
        {
            Name = name;
            Secret = secret;
        }
    }

    /// <summary>
    /// Maps each provider flag to its name and secret. The name also serves as the product element
    /// key in keys.xml and as the product parameter sent to the key server, so renaming an entry
    /// orphans keys already stored under the old name.
    /// </summary>
    internal static Dictionary<LicensingProviders, Product> Products = new Dictionary<LicensingProviders, Product>{
                    { LicensingProviders.RalveVexPro, new Product("RalveVex Pro 7", "PRODUCT_SECRET_01")},
                    { LicensingProviders.RalveVexPlus, new Product("RalveVex Plus 7", "PRODUCT_SECRET_02")},
                    { LicensingProviders.RalveVexStandard, new Product("RalveVex Standard 7", "PRODUCT_SECRET_03")},
                    { LicensingProviders.RalveVexSE, new Product("RalveVex SE 7", "PRODUCT_SECRET_04")},
                    { LicensingProviders.WordReadPlus, new Product("WordRead Plus 7", "PRODUCT_SECRET_05")},
                    { LicensingProviders.WordRead, new Product("WordRead 7", "PRODUCT_SECRET_06")},
                    { LicensingProviders.Dicionary, new Product("Dictionary 7","PRODUCT_SECRET_07")},
                    { LicensingProviders.TalsatecIdeas, new Product("TalsatecIdeas", "PRODUCT_SECRET_08")},
                    { LicensingProviders.TalsatecView, new Product("TalsatecView", "PRODUCT_SECRET_09")},
                    { LicensingProviders.ScreenRuler, new Product("ScreenRuler", "PRODUCT_SECRET_09")},
                    { LicensingProviders.TalsatecCapture, new Product("TalsatecCapture", "PRODUCT_SECRET_10")},
                    { LicensingProviders.SaveToVideo, new Product("Save to Video", "PRODUCT_SECRET_11")},
                    { LicensingProviders.TalsatecAudioNote, new Product("Talsatec AudioNote", "PRODUCT_SECRET_12")},
                    { LicensingProviders.BookReader, new Product("BookReader", "PRODUCT_SECRET_13")},
                    { LicensingProviders.TalsatecWritingHelper, new Product("Talsatec Writing Helper", "PRODUCT_SECRET_14")},
                    { LicensingProviders.TalsatecPDF, new Product("TalsatecPDF Windows", "PRODUCT_SECRET_15")},
                    { LicensingProviders.Scan2Text, new Product("Scan2Text", "PRODUCT_SECRET_16")},
                    { LicensingProviders.RalveVex, new Product("RalveVex", "PRODUCT_SECRET_17")}
                };

    #endregion // products

    /// <summary>
    /// Exposes the state left by the most recent stored-key check or key server query.
    /// </summary>
    internal static LicenceKeyState LastKeyState
    {
        get { return KeyInformation.State; }
    }

    /// <summary>
    /// keys.xml lives in the all-users application data folder, so every product and user on the
    /// machine shares one file, with each product in its own element.
    /// </summary>
    static string KeyFilePath()
    {
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Talsatec Software\\keys.xml";
    }

    /// <summary>
    /// Together with SetProductSecret, this selects the product that every later call works on; the
    /// loops in this class call both for each provider they try.
    /// </summary>
    public static void SetProductName(string productName)
    {
        mProductName = productName;
    }
    public static void SetProductSecret(string productSecret)
    {
        mProductSecret = productSecret;
    }

    /// <summary>
    /// State of the last key check. CheckStoredKey sets only OK or Unknown, while CheckNewKey can
    /// also set NetworkError, WrongProduct and TooManyUses.
    /// </summary>
    internal enum LicenceKeyState : int
    {
        OK = 0,
        TooManyUses = 1,
        Expired = 2,
        Invalid = 3,
        NetworkError = 4,
        Unknown = 5,
        WrongProduct = 6
    }

    internal enum LicenceUIResult : int  
    {
        Cancelled = 0,
        EnteredKey = 1,
        RunInDemo = 2
    }
    /// <summary>
    /// Popup created by DoLicencing when the installer key was not accepted.
    /// </summary>
    internal static authPopupForm form;

    #region KeyDatabase
    /// <summary>
    /// Copies of the current product's values, refreshed by InitKeyDatabase and emptied when the
    /// file or product element is missing.
    /// </summary>
    static string mStoredLicenceKey;
    static string mStoredLicenceKeyHash;
    /// <summary>
    /// Holds a hash rather than a readable date, so the date can only be recovered by hashing
    /// candidate dates, as DemoDaysLeft does.
    /// </summary>
    static string mStoredDemoKeyHash; // Date for the first demo day.
    static XmlDocument mKeyFile;
    /// <summary>
    /// Element names of one product entry: keys.xml has a keys root with product children, each
    /// holding name, licencekeyhash, demokeyhash and licencekey.
    /// </summary>
    const string LICENCE_KEY_NODENAME = "licencekey";
    const string LICENCE_KEY_HASH_NODENAME = "licencekeyhash";
    const string DEMO_KEY_HASH_NODENAME = "demokeyhash";
    const string NAME_NODENAME = "name";
    const string PRODUCT_NODENAME = "product";
    #endregion

    /// <summary>
    /// Returns true when the product may start and reports the type and expiry through the out
    /// parameters. A removable drive skips all key checks, a fixed disk needs installed.ini, and
    /// only a fixed disk that also has productkey.ini runs the key reconcile and provider checks.
    /// </summary>
    public static bool DoLicencingNonRalveVex(LicensingProviders hostProduct, LicensingProviders providers, string Language, out LicenceType licenceType, out string timeout)
    {
        LicensingSystem.Logger.LogInfo("Started non-RalveVex licensing.");

        // Keeps the first two characters, so "en-GB" becomes "en"; a null Language throws here.
        if (Language.Length > 2)
        {
            mStoredLanguage = Language.Substring(0, 2);
        }
        else
        {
            mStoredLanguage = Language;
        }
        LicensingSystem.Logger.LogInfo("Language: " + mStoredLanguage);

        try
        {
            // Are we a demo on USB?
            DriveInfo d = new DriveInfo(Application.StartupPath);
            // On a removable drive the product starts with no key check at all, unless an
            // installed.ini shows it was copied from an installation.
            if (d.DriveType == DriveType.Removable)
            {
                LicensingSystem.Logger.LogInfo(string.Format("Drive Type: {0}", d.DriveType));

                // If the path symbol is the current directory we don't get an answer.
                // So check for the installed.ini in the current folder.
                if (File.Exists(Application.StartupPath + "\\installed.ini"))
                {
                    LicensingSystem.Logger.LogInfo("Invalid USB installation.");
                    MessageBox.Show(null, "Invalid USB installation. ",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    licenceType = LicenceType.Unknown;
                    timeout = "";
                    return false;
                }

                // Strip the drop to see if installed.ini is in the main folder.
                if (File.Exists(Path.GetPathRoot(Application.StartupPath) + "\\installed.ini"))
                {
                    LicensingSystem.Logger.LogInfo("Invalid USB installation.");
                    MessageBox.Show(null, "Invalid USB installation. ",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    licenceType = LicenceType.Unknown;
                    timeout = "";
                    return false;
                }

                // Removable drive without installed.ini in either place: start with type Unknown
                // and no expiry.
                licenceType = LicenceType.Unknown;
                timeout = "";
                return true;
            }
            else
            {
                LicensingSystem.Logger.LogInfo(string.Format("Drive Type: {0}", d.DriveType));
                // A fixed-disk install must have installed.ini beside the executable.
                if (!File.Exists(Application.StartupPath + "\\installed.ini"))
                {
                    LicensingSystem.Logger.LogInfo("Invalid fixed disk installation.");
                    MessageBox.Show(null, "Invalid fixed disk installation. ",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    licenceType = LicenceType.Unknown;
                    timeout = "";
                    return false;
                }

                if (File.Exists(Application.StartupPath + "\\productkey.ini"))
                {
                    // Is there a key in the key XML?
                    if (File.Exists(KeyFilePath()))
                    {
                        // The stored key is reconciled with productkey.ini only when keys.xml
                        // already exists; otherwise the provider checks below run directly.
                        LicensingSystem.Logger.LogInfo("Keys found.");

                        string key = string.Empty;
                        string demoKey = string.Empty;
                        bool keyOk = false;

                        // For each host flag the product is switched and keys.xml reloaded. Most
                        // outcomes break out, so the loop moves to the next flag only after
                        // clearing a stale key or when the stored and installer keys are equal.
                        foreach (LicensingProviders provider in hostProduct.GetFlags())
                        {
                            SetProductName(Products[provider].Name);
                            SetProductSecret(Products[provider].Secret);

                            mKeyFile = new XmlDocument();

                            LicensingSystem.Logger.LogInfo("Make Keys available.");
                            // The file is kept hidden between uses: its attributes are reset to
                            // Normal before loading and set to hidden again afterwards.
                            File.SetAttributes(KeyFilePath(), FileAttributes.Normal);

                            try
                            {
                                LicensingSystem.Logger.LogInfo("Loading keys.");
                                mKeyFile.Load(KeyFilePath());
                                LicensingSystem.Logger.LogInfo("Loaded keys.");

                                // A missing product element is turned into ArgumentNullException
                                // so the catch below ends the reconcile. Other failures, such as a
                                // missing child element or malformed XML, are not caught here and
                                // reach the caller through the outer rethrow.
                                XmlNode product = ProductXmlNode();
                                if (product == null)
                                {
                                    throw new System.ArgumentNullException("Product not found");
                                }
                                key = product.SelectSingleNode(LICENCE_KEY_NODENAME).InnerText;
                                // keyOk is true only if the stored hash matches this volume, this
                                // product secret, and either an unlimited key or a month not yet
                                // passed. On success CheckStoredKey also updates LicenceType and
                                // Timeout.
                                keyOk = CheckStoredKey(product.SelectSingleNode(LICENCE_KEY_HASH_NODENAME).InnerText);
                                LicensingSystem.Logger.LogInfo("Key found.");

                                HideKeyFile();
                            }
                            catch (System.ArgumentNullException)
                            {
                                LicensingSystem.Logger.LogInfo("Unable to access keys.");
                                HideKeyFile();
                                break;
                            }

                            // No key in database?
                            if (string.IsNullOrEmpty(key))
                            {
                                LicensingSystem.Logger.LogInfo("No key found.");
                                // No stored key means there is nothing to reconcile.
                                break;
                            }

                            LicensingSystem.Logger.LogInfo("Check for alternative keys.");
                            // If there is, do we have an alternative key?
                            string iniPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\productkey.ini";
                            // The installer key is read from the executing assembly's folder,
                            // passing an empty default.
                            demoKey = IniFiles.GetIniValue("Key", "ProductKey", iniPath, "");
                            if (string.IsNullOrEmpty(demoKey))
                            {
                                LicensingSystem.Logger.LogInfo("No alternative keys found.");
                                break;
                            }
                            // Do we have a valid alternative key?
                            if (key != demoKey)
                            {
                                // If differing keys, does the program still have a valid local key?
                                if (keyOk)
                                {
                                    // A stored key that still validates wins over a different
                                    // installer key.
                                    LicensingSystem.Logger.LogInfo("Valid local key found.  Continue with that.");
                                    break;
                                }
                                else
                                {
                                    // If differing and no valid local key let the alternative key update/replace the key in the database.
                                    LicensingSystem.Logger.LogInfo("Differing keys found.");

                                    // When the keys differ and the stored key is invalid, the
                                    // stored key and hash are blanked. CheckLicencing then fails
                                    // on the empty hash, so the later DoLicencing call sends the
                                    // installer key to the server and stores it.
                                    LicensingSystem.Logger.LogInfo("Updating keys DB.");
                                    // The load above already found the element, so the ?? fallback
                                    // does not create one here.
                                    XmlNode productNode = ProductXmlNode() ?? CreateProductNode();
                                    productNode.SelectSingleNode(LICENCE_KEY_NODENAME).InnerText = "";
                                    productNode.SelectSingleNode(LICENCE_KEY_HASH_NODENAME).InnerText = "";
                                    SaveKeyDatabase();
                                }
                            }
                        }
                    }
                    // Else carry on licencing as usual.

                    HostProduct = hostProduct;
                    // Providers are tried first. For the five names tested below a running demo
                    // also counts; for the rest only a stored key counts.
                    Providers = providers;
                    foreach (LicensingProviders av in providers.GetFlags())
                    {
                        // Comparing names rather than flags means any flag whose entry shares one
                        // of these five names takes the demo-aware path.
                        if ((Products[av].Name == Products[LicensingProviders.RalveVexPro].Name) ||
                            (Products[av].Name == Products[LicensingProviders.RalveVexPlus].Name) ||
                            (Products[av].Name == Products[LicensingProviders.RalveVexStandard].Name) ||
                            (Products[av].Name == Products[LicensingProviders.RalveVexSE].Name) ||
                            (Products[av].Name == Products[LicensingProviders.RalveVex].Name))
                        {
							// On success, this check has already set LicenceType and Timeout,
							// either from the stored key or as a trial.
							if (RalveVexLicenceCheck(Products[av].Name, Products[av].Secret))
							{
                                LicensingSystem.Logger.LogInfo("Valid licence provider found (1).");

								licenceType = LicenceType;
								timeout = Timeout;
								return true;
							}
							else
							{
								continue;	// Move to next licence provider.
							}
                        }
                        else
                        {
                            // For other providers, only a valid stored key hash for that provider
                            // is accepted.
                            SetProductName(Products[av].Name);
                            SetProductSecret(Products[av].Secret);
                            if (LicensingInfo.CheckLicencing())
                            {
                                LicensingSystem.Logger.LogInfo("Valid licence provider found (2).");

                                licenceType = LicenceType;
                                timeout = Timeout;
                                return true;
                            }
                        }
                    }

                    // The host product comes last: a valid stored key, or else the installer key
                    // or popup through DoLicencing. Every branch returns, so only the first host
                    // flag is examined.
                    foreach (LicensingProviders av in hostProduct.GetFlags())
                    {
                        SetProductName(Products[av].Name);
                        SetProductSecret(Products[av].Secret);
                        if (CheckLicencing())
                        {
                            LicensingSystem.Logger.LogInfo("Valid program key found.");
                            licenceType = LicenceType;
                            timeout = Timeout;
                            return true;
                        }
                        else if (DoLicencing(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)))
                        {
                            LicensingSystem.Logger.LogInfo("Licence key entered, or demo started.");
                            licenceType = LicenceType;
                            timeout = Timeout;
                            return true;
                        }
                        else
                        {
                            LicensingSystem.Logger.LogInfo("No key or demo available.  Close Application. (1)");
                            // Close the host product - and exit all.
                            licenceType = LicenceType;
                            timeout = Timeout;
                            return false;
                        }
                    }
                    // Reached only when hostProduct yields no flags.
                    LicensingSystem.Logger.LogInfo("No key or demo available.  Close Application. (2)");
                    // Close the host product - and exit all.
                    licenceType = LicenceType.Unknown;
                    timeout = "";
                    return false;
                }
                else
                {
                    // A fixed-disk install with installed.ini but no productkey.ini counts as the
                    // net version and starts with whatever LicenceType and Timeout currently hold.
                    LicensingSystem.Logger.LogInfo("Net version found.");
                    licenceType = LicenceType;
                    timeout = Timeout;
                    return true;
                }
            }
        }
        catch
        {
            // Rethrows unchanged, so any exception from the message boxes, file calls or key store
            // reaches the caller.
            throw;
        }
    }

	/// <summary>
	/// Makes the given product current, then accepts a valid stored key or a demo that still has
	/// days left; it never creates a demo. For a trial, Timeout is today plus the remaining days,
	/// so 4 days left gives the date four days ahead.
	/// </summary>
	internal static bool RalveVexLicenceCheck (string ProductName, string ProductSecret)
	{
        LicensingInfo.SetProductSecret(ProductSecret);
		LicensingInfo.SetProductName(ProductName);
		if (LicensingInfo.CheckLicencing())
		{
			return true;
		}
		int daysLeft = DemoDaysLeft(false);
		if (daysLeft > 0)
		{
			LicenceType = LicenceType.Trial;
			DateTime dt = DateTime.Now;
			Timeout = dt.AddDays(daysLeft).ToString("dd-MM-yyy");
			return true;
		}

		return false;
	}

    /// <summary>
    /// Finds the product element whose name child equals the current product name. mKeyFile must
    /// already be loaded, and the result is null when there is no such element.
    /// </summary>
    static XmlNode ProductXmlNode()
    {
        LicensingSystem.Logger.LogInfo("Accessing key node.");
        XmlNode aNode = mKeyFile.DocumentElement.SelectSingleNode("product[name='" + mProductName + "']");
        LicensingSystem.Logger.LogInfo("Key node selected.");
        return aNode;
    }

    /// <summary>
    /// Builds an empty entry for the current product name, appends it and saves at once, so callers
    /// can then set its children and save again.
    /// </summary>
    static XmlNode CreateProductNode()
    {
        XmlNode node = mKeyFile.CreateElement(PRODUCT_NODENAME);
        XmlNode name = mKeyFile.CreateElement(NAME_NODENAME);
        name.InnerText = mProductName;
        node.AppendChild(name);
        node.AppendChild(mKeyFile.CreateElement(LICENCE_KEY_HASH_NODENAME));
        node.AppendChild(mKeyFile.CreateElement(DEMO_KEY_HASH_NODENAME));
        node.AppendChild(mKeyFile.CreateElement(LICENCE_KEY_NODENAME));
        mKeyFile.DocumentElement.AppendChild(node);
        SaveKeyDatabase();
        return node;
    }
    // Load XML document containing the licence key and the demo key hash
    // or create a new document if it doesn't exist.
    static void InitKeyDatabase()
    {
        // Every call discards the in-memory document and reloads from disk, so values written by
        // other methods must already be saved before this runs.
        mKeyFile = new XmlDocument();
        try
        {
            if (File.Exists(KeyFilePath()))
            {
                File.SetAttributes(KeyFilePath(), FileAttributes.Normal);
            }
            else
            {
                // A missing file is created with an empty keys root, which reads as no key and no
                // demo for any product.
                CreateKeyDatabaseFile();
                mStoredLicenceKey = "";
                mStoredLicenceKeyHash = "";
                mStoredDemoKeyHash = "";
                return;
            }

            mKeyFile.Load(KeyFilePath());
            XmlNode node = ProductXmlNode();
            // A missing product element throws into the catch below, which treats it like an empty
            // entry without creating one.
            if (node == null)
            {
                throw new Exception("Product node missing in key XML file. Looking in: " + KeyFilePath());
            }

            mStoredLicenceKey = node.SelectSingleNode(LICENCE_KEY_NODENAME).InnerText;
            mStoredLicenceKeyHash = node.SelectSingleNode(LICENCE_KEY_HASH_NODENAME).InnerText;
            mStoredDemoKeyHash = node.SelectSingleNode(DEMO_KEY_HASH_NODENAME).InnerText;
            HideKeyFile();
        }
        catch
        {
            // On any failure the catch blanks all three values, so an unreadable file reads as
            // unlicensed with no demo; the file is recreated only if it is absent.
            if (!File.Exists(KeyFilePath()))
            {
                CreateKeyDatabaseFile();
            }
            mStoredLicenceKey = "";
            mStoredLicenceKeyHash = "";
            mStoredDemoKeyHash = "";
            HideKeyFile();
        }
    }

    static void CreateKeyDatabaseFile()
    {
        // Any existing file is deleted and replaced by a document holding only a keys root.
        // SaveKeyDatabase writes and hides it, and mKeyFile is left pointing at this new empty
        // document.
        FileInfo file = new FileInfo(KeyFilePath());
        if (file.Exists)
        {
            file.Delete();
        }
        mKeyFile = new XmlDocument();
        mKeyFile.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><keys />");
        SaveKeyDatabase();
    }

    static string MakeHash(string dateString)
    {
        // The hash input is the secret, then the volume serial as decimal text, then a
        // six-character date part (year plus two-digit month, or "000000" for unlimited). The same
        // key therefore gives a different hash on another volume or for another product.
        return CalculateMD5Hash(mProductSecret + GetSerialNumber().ToString() + dateString);
    }

    // Compares the stored hash with the hash for an unlimited key ("000000"), then with the hash for each month
    // from the current month on for 73 months. As the hash includes the serial number of the machine, it cannot
    // be re-used on another PC.
    static bool CheckStoredKey(string hashValue)
    {
        // An empty hash, such as one from a blank or missing entry, means no key.
        if (string.IsNullOrEmpty(hashValue))
        {
            KeyInformation.State = LicenceKeyState.Unknown;
            return false;
        }
        string currentDateString = "000000";
        if (MakeHash(currentDateString) == hashValue)
        {
            KeyInformation.State = LicenceKeyState.OK;
            LicenceType = LicenceType.Single;
            Timeout = "Unlimited";
            return true;
        }
        // Year and month are formatted with the invariant culture so the digits parse plainly; the
        // month is already two digits.
        int year = int.Parse(DateTime.Now.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture));
        int month = int.Parse(DateTime.Now.ToString("MM", System.Globalization.CultureInfo.InvariantCulture).PadLeft(2,'0'));
        int year2 = year;
        string tempString = "";
        // If the current month is 11 of year Y, the candidates are Y11, Y12, then (Y+1)01 and
        // onward, 73 months in all. A key whose expiry month has already passed never matches,
        // which is how expiry takes effect.
        for (int i = 0; i < 73; i++)
        {
            if (month > 12)
            {
                month = 1;
                year2++;
            }
            currentDateString = year2.ToString() + month.ToString().PadLeft(2, '0');
            tempString = tempString + currentDateString + " ";
            if (MakeHash(currentDateString) == hashValue)
            {
                KeyInformation.State = LicenceKeyState.OK;
                LicenceType = LicenceType.Single;
                // Timeout is month-year without padding, so month 3 gives "3-" followed by the
                // four-digit year.
                Timeout = string.Format("{0}-{1}", month, year2);
                return true;
            }
            month++;
        }
        KeyInformation.State = LicenceKeyState.Unknown;
        return false;
    }

    // This function can be called whenever the user keys in a new key. It checks with the key server whether the key is valid,
    // whether the product the key is for corresponds with the product (or one of the licence providers) that this function
    // is being called for, whether the key has expired and whether it has been used on too many computers.
    public static bool CheckNewKey(string licenceKey)
    {
        if (mProductName == "")
        {
            throw new ArgumentNullException("CheckNewKey: You have to call SetProductName() before you call anything else.");
        }
        if (mProductSecret == "")
        {
            throw new ArgumentNullException("CheckNewKey: You have to call SetProductSecret() before you call anything else.");
        }
        // An empty key returns before KeyInformation.State is touched, so callers reading State
        // see what an earlier check left.
        if (licenceKey == null || licenceKey == "")
        {
            return false;           // Licence key is invalid before we even try the website.
        }

        KeyInformation.LicenceKey = licenceKey;
        // Reloads the key database so that a following StoreKey writes into the current file.
        InitKeyDatabase();
        XmlDocument result = new XmlDocument();
        bool productFound = false;

        // The server is asked once per flag in host and providers, stopping at the first answer
        // without a notValid element. If every answer has one, State ends as Unknown.
        int licensingValue = (int)HostProduct | (int)Providers;
        LicensingProviders requestProducts = (LicensingProviders)licensingValue;

        Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
        foreach (LicensingProviders eachProductLicensed in requestProducts.GetFlags())
        {
            string website = Talsatec.LicensingSystem.Properties.Settings.Default.KeyServer + "/partner/productxml/productfromkey/findProduct.php?key=" + Uri.EscapeDataString(licenceKey)
                + "&product=" + Uri.EscapeDataString(Products[eachProductLicensed].Name) + "&v=2";
            try
            {
                // Any load failure, whether a network error or a malformed response, becomes
                // NetworkError and ends the check after the cursor is reset.
                result.Load(website);
            }
            catch
            {
                KeyInformation.State = LicenceKeyState.NetworkError;
                Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
                return false;
            }

            if (result.DocumentElement.SelectNodes("notValid").Count > 0)
            {
                KeyInformation.State = LicenceKeyState.Unknown;
            }
            else
            {
                productFound = true;
                break;
            }
        }
        Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
        if (!productFound)
        {
            LicenceType = LicenceType.Unknown;
            Timeout = "";
            return false;
        }

        // Valid key?
        string keyProduct = result.DocumentElement.SelectSingleNode("productName").InnerText;
        if (keyProduct.ToUpper() != mProductName.ToUpper())
        {
            bool keyMatchFound = false;
            foreach (LicensingProviders prod in Providers.GetFlags())
            {
                if (keyProduct.ToUpper() == Products[prod].Name.ToUpper())
                {
                    SetProductName(Products[prod].Name);
                    SetProductSecret(Products[prod].Secret);
                    keyMatchFound = true;
                    break;
                }
            }
            if (!keyMatchFound)
            {
                KeyInformation.State = LicenceKeyState.WrongProduct;
                LicenceType = LicenceType.Unknown;
                Timeout = "";
                return false;
            }
        }
        string timelimit = result.DocumentElement.SelectSingleNode("keyTimeLength").InnerText;

        // Unlimited?
        if (timelimit.ToUpperInvariant() == "UNLIMITED")
        {
            // "000000" is the date part that CheckStoredKey tests first as unlimited.
            KeyInformation.DateValue = "000000";
            KeyInformation.State = LicenceKeyState.OK;
            LicenceType = LicenceType.Single;
            Timeout = "Unlimited";
        }
        else
        {
            // Text such as "Expires end June " followed by a year leaves "June " plus the year.
            // The last four characters give the year and "JUN" gives 6; an unknown abbreviation
            // falls back to 12.
            timelimit = timelimit.Replace("Expires end ", "");
            int year;
            year = int.Parse(timelimit.Substring(timelimit.Length - 4));

            int month;
            switch (timelimit.Substring(0, 3).ToUpperInvariant())
            {
                case "JAN":
                    month = 1;
                    break;

                case "FEB":
                    month = 2;
                    break;

                case "MAR":
                    month = 3;
                    break;

                case "APR":
                    month = 4;
                    break;

                case "MAY":
                    month = 5;
                    break;

                case "JUN":
                    month = 6;
                    break;

                case "JUL":
                    month = 7;
                    break;

                case "AUG":
                    month = 8;
                    break;

                case "SEP":
                    month = 9;
                    break;

                case "OCT":
                    month = 10;
                    break;

                case "NOV":
                    month = 11;
                    break;

                case "DEC":
                    month = 12;
                    break;

                default:
                    // Error.
                    month = 12;
                    break;
            }

            int currentyear = int.Parse(DateTime.Now.ToString("yyyy"));
            int currentmonth = int.Parse(DateTime.Now.ToString("MM"));

            // The month is not padded here, so month 6 appends "6"; StoreKey later pads it to two
            // digits.
            KeyInformation.DateValue = year.ToString() + month.ToString();

            // Years are compared first. Within the current year a past month is expired, while the
            // current or a later month sets neither LicenceType nor Timeout here.
            if (year < currentyear)
            {
                LicenceType = LicenceType.Expired;
                Timeout = string.Format("{0}-{1}", month, year);
                return false;
            }
            else if (year > currentyear)
            {
                LicenceType = LicenceType.Single;
                Timeout = string.Format("{0}-{1}", month, year);
            }
            else if (year == currentyear && month < currentmonth)
            {
                LicenceType = LicenceType.Expired;
                Timeout = string.Format("{0}-{1}", month, year);
                return false;
            }
        }

        // Check for computer matching and computer numbers.
        XmlDocument computerNode = new XmlDocument();

        // This second request sends this volume's serial with the key so the server can count
        // machines. A failed load fails the check without changing State.
        string uri = Talsatec.LicensingSystem.Properties.Settings.Default.KeyServer + "/licensing/license1.php?language="
            + Thread.CurrentThread.CurrentUICulture.IetfLanguageTag + "&fingerprint="
            + GetSerialNumber().ToString() + "&key=" + Uri.EscapeDataString(licenceKey);
        try
        {
            computerNode.Load(uri);
        }
        catch
        {
            LicenceType = LicenceType.Unknown;
            Timeout = "";
            return false;
        }

        // Any result text other than this exact phrase is taken as acceptance.
        if (computerNode.DocumentElement.SelectSingleNode("result").InnerText == "Too many uses")
        {
            KeyInformation.State = LicenceKeyState.TooManyUses;
            LicenceType = LicenceType.TooManyUses;
            Timeout = "";
            return false;
        }

        // DoLicencing reads this OK state to decide whether to call StoreKey.
        KeyInformation.State = LicenceKeyState.OK;
        return true;
    }

    // This function checks the key stored in the key xml file to see whether is has expired.
    // Excecutes InitKeyDatabase().
    public static bool CheckLicencing()
    {
        if (mProductName == "")
        {
            throw new Exception("CheckLicencing: Call SetProductName() before calling.");
        }
        if (mProductSecret == "")
        {
            throw new Exception("CheckLicencing: Call SetProductSecret() before calling.");
        }
        // Reads the stored hash from disk and validates it without any network access.
        InitKeyDatabase();
        return CheckStoredKey(mStoredLicenceKeyHash);
    }

    // The DoLicencing() function checks the licence key placed in the ini file by the installer.
    // If it is valid the key is stored, otherwise the demo is started if needed and the auth popup form is displayed.
    public static bool DoLicencing(string folderPath)
    {
        bool startProductPassedAuth;    // Start the product?

        if (mProductName == "")
        {
            throw new Exception("DoLicencing: call SetProductName() before calling this function.");
        }

        if (mProductSecret == "")
        {
            throw new Exception("DoLicencing: call SetProductSecret() before calling this function.");
        }

        if (string.IsNullOrEmpty(folderPath))
        {
            throw new Exception("Do not pass null or \"\" for folderPath, pass the path to the program folderwhere productkey.ini is located.");
        }
        // The file is reloaded here and again inside CheckNewKey.
        InitKeyDatabase();

        string iniPath = folderPath + "\\productkey.ini";
        // The installer key from productkey.ini is sent to the server; the boolean result is
        // ignored and State decides what happens next.
        CheckNewKey(IniFiles.GetIniValue("Key", "ProductKey", iniPath, ""));
        if (KeyInformation.State == LicenceKeyState.OK)
        {
            // This is an unlocked msi. Store key and start the product.
            StoreKey();
            startProductPassedAuth = true;
        }
        else
        {
            // Starts a demo dated today if none is stored; an existing demo is left unchanged.
            DemoDaysLeft(true);
            form = new authPopupForm();
            if (form.ShowDialog() == DialogResult.OK)
            {
                startProductPassedAuth = true;
                LicenceType = LicenceType.Trial;
                DateTime dt = DateTime.Now;
                // The trial expiry is today plus the remaining demo days, read again after the
                // popup closes.
                Timeout = dt.AddDays(DemoDaysLeft(false)).ToString("dd-MM-yyy");
            }
            else
            {
                startProductPassedAuth = false;
                LicenceType = LicenceType.Unknown;
                Timeout = "";
            }
        }
        HideKeyFile();
        return startProductPassedAuth;
    }

    // Stores the licence key and the hash of its expiry month.
    // For time-limited keys it also stores a new demo hash while a demo is still running.
    internal static void StoreKey()
    {

        if (mProductName == "")
        {
            throw new Exception("StoreKey: You have to call SetProductName() before you call anything else.");
        }
        if (mProductSecret == "")
        {
            throw new Exception("StoreKey: You have to call SetProductSecret() before you call anything else.");
        }

        // Relies on CheckNewKey having filled KeyInformation.LicenceKey and DateValue for the
        // current product.
        mStoredLicenceKey = KeyInformation.LicenceKey;

        // Pad first 6 digits of KeyInformation with zeroes.
        string keyValue = KeyInformation.DateValue;
        // A four-digit year followed by "6" splits into the year and "6", which is padded to "06";
        // "000000" splits into "0000" and "00" and stays unchanged.
        string keyValue1 = keyValue.Substring(0, 4);
        string keyValue2 = keyValue.Substring(4);
        KeyInformation.DateValue = keyValue1 + keyValue2.ToString().PadLeft(2, '0');
        mStoredLicenceKeyHash = MakeHash(KeyInformation.DateValue);

        XmlNode productNode = ProductXmlNode() ?? CreateProductNode();
        productNode.SelectSingleNode(LICENCE_KEY_NODENAME).InnerText = mStoredLicenceKey;
        productNode.SelectSingleNode(LICENCE_KEY_HASH_NODENAME).InnerText = mStoredLicenceKeyHash;
        SaveKeyDatabase();
        // For a time-limited key with a demo still running, the demo hash is moved to the first
        // day of the month after the expiry month. DemoDaysLeft then finds no match until that
        // day, and from then on grants a fresh demo.
        if (KeyInformation.DateValue != "000000")
        {
            if (DemoDaysLeft(false) > 0)
            {
                CreateAndStoreDemoKeyHash(int.Parse(keyValue2), int.Parse(keyValue1));
            }
        }
    }

    // Creates the demo key hash and stores it into the key xml file.
    // If the function is called on machine that already has a valid software key it will have no effect as the demo would never run due to the software key.
    internal static void CreateAndStoreDemoKeyHash(int startMonth = 0, int startYear = 0)
    {
        if (mProductSecret == "")
        {
            throw new Exception("CreateAndStoreDemoKeyHash: You have to call SetProductSecret() before you call anything else.");
        }
        if (mProductName == "")
        {
            throw new Exception("CreateAndStoreDemoKeyHash: You have to call SetProductName() before you call anything else.");
        }
        // Reloads first so that the save below writes the demo hash into the current file.
        InitKeyDatabase();
        if (startMonth > 0)
        {
            // With startMonth 12 and year Y this gives the first of January of Y+1, hashed as
            // yyyyMMdd.
            DateTime t = new DateTime(startYear, startMonth, 1).AddMonths(1);
            mStoredDemoKeyHash = MakeDemoHash(t.ToString("yyyyMMdd"));
        }
        else
        {
            // Without a start month the demo begins today.
            mStoredDemoKeyHash = MakeDemoHash(DateTime.Now.ToString("yyyyMMdd"));
        }
        XmlNode productNode = ProductXmlNode() ?? CreateProductNode();
        productNode.SelectSingleNode(DEMO_KEY_HASH_NODENAME).InnerText = mStoredDemoKeyHash;
        SaveKeyDatabase();
    }

    /// <summary>
    /// Creates the folder on first use, saves, and leaves the file hidden.
    /// </summary>
    static void SaveKeyDatabase()
    {

        if (File.Exists(KeyFilePath()))
        {
            File.SetAttributes(KeyFilePath(), FileAttributes.Normal);
        }
        string path = Path.GetDirectoryName(KeyFilePath());
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        mKeyFile.Save(KeyFilePath());
        HideKeyFile();
    }

    static void HideKeyFile()
    {
        LicensingSystem.Logger.LogInfo("Closing keys.");
        // Sets Hidden as the only attribute, replacing Normal and any others; this throws if the
        // file is absent.
        File.SetAttributes(KeyFilePath(), FileAttributes.Hidden);
        LicensingSystem.Logger.LogInfo("Keys closed.");
    }

    /// <summary>
    /// Returns the volume serial of the drive holding this assembly, or 0 if the Windows call
    /// fails.
    /// </summary>
    internal static long GetSerialNumber()
    {
        uint volumeSerialNumber;
        uint maxComponentLength;
        NativeMethods.FileSystemFeature fileSystemFlags;
        StringBuilder sb = new StringBuilder(261);
        bool results = NativeMethods.GetVolumeInformationW(Directory.GetDirectoryRoot(Assembly.GetExecutingAssembly().Location)
            , null, 0, out volumeSerialNumber, out maxComponentLength, out fileSystemFlags, sb, 261);
        if (!results)
        {
            return 0L;
        }
        // The cast to int turns serials above int.MaxValue negative before widening. That signed
        // decimal text is what every hash contains, so changing this conversion invalidates stored
        // hashes.
        return (int)volumeSerialNumber;
    }

    static string MakeDemoHash(string dateString)
    {
        // The demo hash input is product name, date, serial and a fixed suffix; it does not use
        // the secret.
        return CalculateMD5Hash(mProductName + dateString + GetSerialNumber().ToString()+"demo");
    }

    /// <summary>
    /// Hashes the ASCII bytes of the input and returns 32 uppercase hex characters. Non-ASCII
    /// characters become "?" before hashing.
    /// </summary>
    internal static string CalculateMD5Hash(string input)
    {
        // step 1, calculate MD5 hash from input
        MD5 md5 = MD5.Create();
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        // step 2, convert byte array to hex string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reloads the database and returns the current product's stored key, which is empty when there
    /// is none.
    /// </summary>
    internal static string GetLicenceKey()
    {
        if (mProductSecret == null)
        {
            throw new Exception("GetLicenceKey: You have to call SetProductSecret() before you call anything else.");
        }
        if (mProductName == null)
        {
            throw new Exception("GetLicenceKey: You have to call SetProductName() before you call anything else.");
        }
        InitKeyDatabase();
        return mStoredLicenceKey;
    }

    // This function returns how many days the demo has left to run, or 0 if it has run out
    // or was never started. The demo can be started here if it is not found.
    internal static int DemoDaysLeft(bool CreateDemoIfNotFound, string ProductNameToCheck = null, string ProductSecretToCheck = null)
    {
        // Passing a name also makes it current, together with the given secret.
        if (ProductNameToCheck != null && ProductNameToCheck != "")
        {
            SetProductName(ProductNameToCheck);
            SetProductSecret(ProductSecretToCheck);
        }
        if (mProductSecret == "")
        {
            throw new Exception("DemoDaysLeft: You have to call SetProductSecret() before you call anything else.");
        }
        if (mProductName == "")
        {
            throw new Exception("DemoDaysLeft: You have to call SetProductName() before you call anything else.");
        }
        InitKeyDatabase();
        // With no demo hash, either create one dated today and report the full length, or report
        // 0.
        if (mStoredDemoKeyHash == "" || mStoredDemoKeyHash == null)
        {
            if (CreateDemoIfNotFound)
            {
                CreateAndStoreDemoKeyHash();
                return DEMO_LENGTH;
            }
            return 0;
        }
        // Tries today, yesterday and so on back to 14 days ago, 15 dates in all. A match today
        // gives 15 and a match 14 days ago gives 1; an older or future date gives 0.
        int i = DEMO_LENGTH;
        DateTime d = DateTime.Now;
        do
        {
            if (MakeDemoHash(d.ToString("yyyyMMdd")) == mStoredDemoKeyHash)
            {
                return i;
            }
            i--;
            d = d.AddDays(-1);
        } while (d > DateTime.Now.AddDays(-1 * DEMO_LENGTH));
        return 0;
    }
}
