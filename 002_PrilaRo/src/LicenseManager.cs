using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Защита от копирования.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public abstract class LicenseManager
{
	/// <summary>
	/// Имя продукта.
	/// </summary>
	protected abstract string ProductName();

	/// <summary>
	/// Множитель.
	/// </summary>
	protected abstract int KeyFactor();

	/// <summary>
	/// Имя программы (раздела реестра).
	/// </summary>
	protected abstract string CompanyName();

	/// <summary>
	/// Лимит использования.
	/// </summary>
	public int UsageLimit = 5;

	/// <summary>
	/// Лимит по времени.
	/// </summary>
	public int TimeLimit = 10;

	/// <summary>
	/// Конструктор.
	/// </summary>
	/// <param name="registerTrial">True - записать дату начала пробного периода.</param>
	public LicenseManager(bool registerTrial)
	{
		// This calls the abstract ProductName from the base constructor, so the override runs
		// before the derived constructor body and must not rely on derived fields.
		if (registerTrial)
		{
			this.RegisterTrialStart();
		}
	}

	/// <summary>
	/// Имя подраздела реестра.
	/// </summary>
	private string GetSubKeyName()
	{
		string result = string.Empty;
		string source = "BINB;";
		for (int i = 0; i < source.Length; i++)
		{
			int code = (int)source[i];
			// The i-th character is shifted up by 1 + 2*i, so changing the source string changes
			// the trial key path.
			code += 1 + i * 2;
			result += Convert.ToChar(code);
		}
		return result;
	}

	/// <summary>
	/// Обмен байт.
	/// </summary>
	private void SwapBytes(ref byte[] bytes, int first, int second)
	{
		byte b = bytes[second];
		bytes[second] = bytes[first];
		bytes[first] = b;
	}

	/// <summary>
	/// Кодирование ключа перестановкой байт.
	/// </summary>
	public ulong EncodeKey(ulong key)
	{
		byte[] array = BitConverter.GetBytes(key);
		// Each swap exchanges a disjoint pair of bytes and undoes itself, so DecodeKey is
		// identical to EncodeKey and the order of swaps does not matter. Any change here must be
		// repeated in DecodeKey.
		this.SwapBytes(ref array, 1, 7);
		this.SwapBytes(ref array, 0, 2);
		this.SwapBytes(ref array, 5, 6);
		this.SwapBytes(ref array, 3, 4);
		return BitConverter.ToUInt64(array, 0);
	}

	/// <summary>
	/// Декодирование ключа.
	/// </summary>
	private ulong DecodeKey(ulong key)
	{
		byte[] array = BitConverter.GetBytes(key);
		this.SwapBytes(ref array, 1, 7);
		this.SwapBytes(ref array, 0, 2);
		this.SwapBytes(ref array, 5, 6);
		this.SwapBytes(ref array, 3, 4);
		return BitConverter.ToUInt64(array, 0);
	}

	/// <summary>
	/// Идентификатор компьютера.
	/// </summary>
	public string GetHardwareId()
	{
		return MachineIdentity.GetHashText();
	}

	/// <summary>
	/// Проверяет валидность лицензионного ключа.
	/// </summary>
	private bool CheckMachineKey(ulong key)
	{
		if (CheckKey(MachineIdentity.GetHashValue(), key))
		{
			// A valid key raises both limits to 10000.
			this.UsageLimit = 10000;
			this.TimeLimit = 10000;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Преобразует строку в число.
	/// </summary>
	public ulong ParseKey(string text)
	{
		return HashCalculator.HashString(text);
	}

	/// <summary>
	/// Проверка лицензионного ключа.
	/// </summary>
	private bool CheckEmailKey(ulong key, string email)
	{
		if (CheckKey(ParseKey(email), key))
		{
			UsageLimit = 10000;
			TimeLimit = 10000;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Проверка валидности лицензионного ключа.
	/// </summary>
	protected virtual bool CheckKey(ulong source, ulong key)
	{
		// Integer division truncates: source 1000 with factor 7 expects key 142. A factor of zero
		// throws DivideByZeroException.
		ulong factor = (ulong)KeyFactor();
		ulong expected = source / factor;
		return expected == key;
	}

	/// <summary>
	/// Считывает параметры защиты из реестра.
	/// </summary>
	protected string ReadRegistryValue(string name)
	{
		string result = string.Empty;
		Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Dranenex\\" + this.CompanyName(), false);
		if (registryKey != null)
		{
			try
			{
				// A missing value comes back as null, so callers can get null despite the empty
				// default.
				result = (string)registryKey.GetValue(name);
			}
			finally
			{
				registryKey.Close();
			}
		}
		return result;
	}

	/// <summary>
	/// Считывает настройки из реестра.
	/// </summary>
	protected virtual string GetStoredKey()
	{
		return ReadRegistryValue("LicKey");
	}

	/// <summary>
	/// Считывает настройки из реестра.
	/// </summary>
	protected virtual string GetStoredEmail()
	{
		return ReadRegistryValue("LicSiteEmail");
	}

	/// <summary>
	/// Считывает и декодирует лицензионный ключ.
	/// </summary>
	private ulong ReadStoredKey()
	{
		string keyText = GetStoredKey();
		if (!string.IsNullOrEmpty(keyText))
		{
			return KeyToNumber(keyText);
		}
		// Zero means "no key". KeyToNumber also returns zero for unparsable text, so both cases
		// are rejected alike.
		return 0ul;
	}

	/// <summary>
	/// Преобразует буквенное представление ключа в числовое.
	/// </summary>
	public ulong KeyToNumber(string keyText)
	{
		string text = string.Empty;
		for (int i = 0; i < keyText.Length; i++)
		{
			if (keyText[i] != '-')
			{
				text += keyText[i];
			}
		}
		ulong result;
		try
		{
			byte[] array;
			HexConverter.ParseHex(text, out array);
			// Fewer than 8 parsed bytes makes this throw and yields 0. Bytes past the eighth are
			// ignored.
			result = BitConverter.ToUInt64(array, 0);
		}
		catch
		{
			result = 0ul;
		}
		return result;
	}

	/// <summary>
	/// Строка для записи в реестр.
	/// </summary>
	private string GetTrialKeyPath()
	{
		return "Software\\Microsoft\\" + this.ProductName() + "\\" + this.GetSubKeyName();
	}

	/// <summary>
	/// Записывает дату начала пробного периода.
	/// </summary>
	private bool RegisterTrialStart()
	{
		Microsoft.Win32.RegistryKey registryKey = null;
		bool result;
		try
		{
			// An existing key is left untouched so the trial start date is never reset.
			registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(GetTrialKeyPath(), false);
			if (registryKey != null)
			{
				registryKey.Close();
				result = true;
				return result;
			}
		}
		catch
		{
		}
		try
		{
			registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(GetTrialKeyPath(), Microsoft.Win32.RegistryKeyPermissionCheck.Default);
			if (registryKey == null)
			{
				return false;
			}
		}
		catch
		{
			return false;
		}
		try
		{
			DateTime now = DateTime.Now;
			// The fields do not overlap: month*200 is at most 2400 (< 20000) and day*2 at most 62
			// (< 200).
			long value = now.Year * 20000L + now.Month * 200 + now.Day * 2;
			try
			{
				registryKey.SetValue(string.Empty, value, Microsoft.Win32.RegistryValueKind.QWord);
			}
			catch
			{
				result = false;
				return result;
			}
		}
		finally
		{
			registryKey.Close();
		}
		return true;
	}

	/// <summary>
	/// Проверяет, истёк ли пробный период.
	/// </summary>
	public bool IsTrialExpired()
	{
		Microsoft.Win32.RegistryKey registryKey = null;
		bool result;
		try
		{
			registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.GetTrialKeyPath(), false);
			if (registryKey == null)
			{
				// A missing key starts the trial now. It counts as expired only if that
				// registration fails.
				result = !this.RegisterTrialStart();
				return result;
			}
		}
		catch
		{
			result = true;
			return result;
		}
		long year = 0L;
		long month = 0L;
		long day = 0L;
		try
		{
			try
			{
				// The default 0 is a boxed int, so a missing value fails the cast to long and
				// counts as expired.
				long stored = (long)registryKey.GetValue(string.Empty, 0);
				// Example: 20406 gives year 1, remainder 406, month 2, remainder 6, day 3.
				year = stored / 20000L;
				stored %= 20000L;
				month = stored / 200L;
				stored %= 200L;
				day = stored / 2L;
			}
			catch
			{
				result = true;
				return result;
			}
		}
		finally
		{
			registryKey.Close();
		}
		// This is outside the try blocks, so out-of-range stored parts throw to the caller.
		DateTime dateTime = new DateTime((int)year, (int)month, (int)day);
		// The comparison is strict, so day GetTrialDays() itself is still within the trial.
		return DateTime.Now.Subtract(dateTime).Days > this.GetTrialDays();
	}

	/// <summary>
	/// Длительность пробного периода в днях.
	/// </summary>
	protected virtual int GetTrialDays()
	{
		return 15;
	}

	/// <summary>
	/// Записывает значение в реестр.
	/// </summary>
	protected void WriteRegistryValue(string name, string value)
	{
		Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Dranenex\\" + this.CompanyName());
		if (registryKey != null)
		{
			try
			{
				registryKey.SetValue(name, value);
			}
			finally
			{
				registryKey.Close();
			}
		}
	}

	/// <summary>
	/// Делает записи в реестре.
	/// </summary>
	public void StoreKey(string key)
	{
		this.WriteRegistryValue("LicKey", key);
	}

	/// <summary>
	/// Делает записи в реестре.
	/// </summary>
	public void StoreEmail(string email)
	{
		WriteRegistryValue("LicSiteEmail", email);
	}

	/// <summary>
	/// Проверка наличия лицензии.
	/// </summary>
	public bool IsLicensed()
	{
		ulong key = ReadStoredKey();
		if (key == 0ul)
		{
			return false;
		}
		key = DecodeKey(key);
		string email = GetStoredEmail();
		// A stored email takes precedence and the machine key is then not tried.
		if (!string.IsNullOrEmpty(email))
		{
			return CheckEmailKey(key, email);
		}
		return CheckMachineKey(key);
	}

	/// <summary>
	/// Умножитель.
	/// </summary>
	public int GetKeyFactor()
	{
		return this.KeyFactor();
	}
}
