/*
 * Lists a folder's entries and yields only those whose names match a wildcard pattern. The
 * constructor takes the listing from the cache when it can; otherwise it enumerates the folder and
 * caches the result. It also turns the wildcard into an anchored regex. TryMoveNext walks the
 * listing and tests each name against the regex, decrypting the name first when name-encryption
 * mode is on. Release disposes the underlying enumerator once the caller is finished.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Alphaleonis.Win32.Filesystem;

public sealed class FilteredEntryEnumerator
{
    private readonly CryptoHelper CryptService;
    private readonly bool SupportNameEncryption;
    private readonly IEnumerator<FileSystemEntryInfo> Enumerator;

    private readonly string SearchPattern;
    private readonly bool IsSearchAll;

    private FilteredEntryEnumerator() { }

    public FilteredEntryEnumerator(CallbackFileSystem2 fileSystem, string folder, string searchPattern)
    {

        CryptService = fileSystem.GetCryptServices();
        SupportNameEncryption = fileSystem.GetCryptOptions().IsDefaultMode();

        // For "*" and "*.*" no matching is done at all, so every entry is returned, even one whose
        // name cannot be decrypted.
        IsSearchAll = searchPattern.Equals("*.*") || searchPattern.Equals("*");

        // The pattern is escaped first so only the wildcards gain regex meaning; for example,
        // "a?.txt" ends up as "^a.\.txt$".
        SearchPattern = Regex.Escape(searchPattern);
        SearchPattern = SearchPattern.Replace(@"\*", ".*");
        SearchPattern = SearchPattern.Replace(@"\?", ".");
        SearchPattern = SearchPattern.Replace(".+.*", ".+");
        // Anchoring forces the whole name to match, not just a substring.
        SearchPattern = "^" + SearchPattern + @"$";

        // Stored names are encrypted in encryption mode, so the pattern can only be tested after
        // decryption, and the full "*.*" listing is fetched instead.
        string path = SupportNameEncryption ? AppHelper.GetEncrypted(folder, "*.*") : AppHelper.GetEncrypted(folder, searchPattern);

        List<FileSystemEntryInfo> list;

        if (fileSystem.Caching.TryGetListing(path, out list))
        {
            this.Enumerator = list.GetEnumerator();
        }
        else
        {
            if (!IsSearchAll)
            {
                // A cached full listing can also serve a narrower pattern, because TryMoveNext
                // filters every entry anyway.
                if (fileSystem.Caching.TryGetListing(AppHelper.GetEncrypted(folder, "*.*"), out list))
                {
                    this.Enumerator = list.GetEnumerator();

                    return;
                }
            }

            List<FileSystemEntryInfo> entries = new List<FileSystemEntryInfo>();

            using (FileSystemEntryEnumerator entryEnumerator = new FileSystemEntryEnumerator(path))
            {
                while (entryEnumerator.MoveNext())
                {
                    entries.Add(entryEnumerator.Current);
                }
            }

            // The listing is cached under the same key that was looked up above, so a later
            // enumerator for it skips the disk.
            fileSystem.Caching.AddListing(path, entries);

            this.Enumerator = entries.GetEnumerator();
        }
    }

    /// <summary>
    /// Advances to the next entry that passes the filter; at the end it returns false and leaves
    /// entry null.
    /// </summary>
    public bool TryMoveNext(out FileSystemEntryInfo entry)
    {
        entry = null;

        while (this.Enumerator.MoveNext())
        {
            if (IsSearchAll == false)
            {
                string name = this.Enumerator.Current.FileName;

                if (SupportNameEncryption)
                {
                    try
                    {
                        name = CryptService.DecryptName(name);
                    }
                    catch (Exception)
                    {
                        // An entry whose name fails to decrypt is skipped rather than failing the
                        // whole enumeration.
                        continue;
                    }
                }

                if (Regex.IsMatch(name, SearchPattern, RegexOptions.IgnoreCase) == false)
                {
                    continue;
                }
            }

            entry = this.Enumerator.Current;

            break;
        }

        return entry != null;
    }

    public void Release()
    {
        if (this.Enumerator != null)
        {
            this.Enumerator.Dispose();
        }
    }
}
