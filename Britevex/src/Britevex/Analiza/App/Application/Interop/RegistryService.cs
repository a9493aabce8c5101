/*
 * Reads string values from HKEY_LOCAL_MACHINE. It locates the base directory under one of two
 * configured key paths, chosen by operating system bitness.
 */
using System;
using Microsoft.Win32;
using Britevex.Analiza.App.Domain.Abstractions;

namespace Britevex.Analiza.App.Application.Interop;

public class RegistryService : IRegistryService
{
    private readonly IAddOptions _addOptions;
    
    public RegistryService(IAddOptions addOptions)
    {
        _addOptions = addOptions;
    }

    public string GetValue(string keyPath, string keyName)
    {
        using var key = Registry.LocalMachine.OpenSubKey(keyPath);
        // Returns null when either the subkey or the value is absent. A non-string value comes
        // back through ToString.
        return key?.GetValue(keyName)?.ToString();
    }

    public string GetDirectorioBasePath()
    {
        const string KEY_VALUE = "DIRECTORIOBASE";

        // This tests the OS rather than the running process, so a 32-bit process on 64-bit Windows
        // still uses the 64-bit path.
        if(Environment.Is64BitOperatingSystem)
        {
            return GetValue(_addOptions.SaciRegisterKeyPath64, KEY_VALUE);
        }

        return GetValue(_addOptions.SaciRegisterKeyPath32, KEY_VALUE);
    }
}
