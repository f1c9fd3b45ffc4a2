/*
 * Static string helpers split, join and rewrite file paths by finding the last directory,
 * alternate directory or volume separator, and a few wrappers read or write whole files as byte
 * arrays. Most path methods build on HasDirSeparator, GetLastSeparator and RemoveLastDir. A change
 * to how those find separators therefore alters GetFileName, GetPath, CompleteRelativePathFile and
 * GetRelativePathFile too. No state is shared; each method works only on its arguments and the
 * file system.
 */
using System;

using System.IO;

namespace ALSAZO.Base.IO
{
    public class FileSystem
    {

        /// <summary>
        /// True when the path ends in the platform's directory separator or its alternate one; on
        /// Windows both '\' and '/' count.
        /// </summary>
        public static bool HasDirSeparator( string sPathFile )
        {
            return sPathFile.EndsWith( System.IO.Path.DirectorySeparatorChar.ToString() ) ||
                   sPathFile.EndsWith( System.IO.Path.AltDirectorySeparatorChar.ToString() );
        }

        /// <summary>
        /// Strips one trailing separator only, so "C:\a\\" becomes "C:\a\".
        /// </summary>
        public static string RemoveDirSeparator( string sPathFile )
        {
            if ( HasDirSeparator(sPathFile) )
                return sPathFile.Substring( 0, sPathFile.Length - 1 );
            else
                return sPathFile ;
        }

        /// <summary>
        /// Appends the primary separator, never the alternate, so on Windows "x/y" becomes "x/y\".
        /// </summary>
        public static string AddDirSeparator( string sPathFile )
        {
            if ( HasDirSeparator(sPathFile) )
                return sPathFile ;
            else
                return sPathFile.Insert( sPathFile.Length, System.IO.Path.DirectorySeparatorChar.ToString() ) ;
        }

        /// <summary>
        /// The larger of the two LastIndexOf results wins, so the rightmost separator of either
        /// kind counts; -1 when neither occurs. For "a/b\c" on Windows this is 3.
        /// </summary>
        public static int GetLastDirSeparator( string sPathFile )
        {
            int index, i ;

            index = sPathFile.LastIndexOf( System.IO.Path.DirectorySeparatorChar );
            i     = sPathFile.LastIndexOf( System.IO.Path.AltDirectorySeparatorChar ) ;

            return ( i > index ? i : index ) ;
        }

        /// <summary>
        /// Also counts the volume separator, so "C:file.txt" yields 1 though it has no directory
        /// separator.
        /// </summary>
        public static int GetLastSeparator( string sPathFile )
        {
            int index, i ;

            index = FileSystem.GetLastDirSeparator( sPathFile );
            i     = sPathFile.LastIndexOf( System.IO.Path.VolumeSeparatorChar );

            return ( i > index ? i : index ) ;
        }

        /// <summary>
        /// An extension exists only when the last period lies after the last separator: for
        /// "dir.v1\readme" the period at 3 is left of the separator at 6, so the result is empty. A
        /// trailing period gives "." with bKeepPeriod and "" without.
        /// </summary>
        public static string GetFileExtension( string sPathFile, bool bKeepPeriod )
        {
            int index ;

            if ( sPathFile == "" || sPathFile == null ) return "" ;

            index = sPathFile.LastIndexOf( '.' );
            if ( FileSystem.GetLastSeparator( sPathFile ) > index || index < 0 )
                return "" ;

            string result = sPathFile.Substring( index );

            if ( bKeepPeriod == true )
                return result;
            else
                return result.Substring( 1 );
        }

        /// <summary>
        /// Returns everything after the rightmost separator of any kind, or the whole string when
        /// none is found.
        /// </summary>
        public static string GetFileName( string sPathFile )
        {
            int index ;

            index = FileSystem.GetLastSeparator( sPathFile );
            if ( index < 0 ) {
                index = sPathFile.LastIndexOf( System.IO.Path.VolumeSeparatorChar );
                if ( index < 0 ) return sPathFile ;
            }

            return sPathFile.Substring( index + 1 ) ;
        }

        /// <summary>
        /// The period is searched only in the name part, so "v1.2\notes" yields "notes" and
        /// "archive.tar.gz" yields "archive.tar".
        /// </summary>
        public static string GetFileNameWithoutExtension( string sPathFile )
        {
            int index ;
            string sFileName ;

            sFileName = FileSystem.GetFileName( sPathFile ) ;

            index = sFileName.LastIndexOf( '.' ) ;
            if ( index < 0 )
                return sFileName ;
            else
                return sFileName.Substring( 0, index ) ;
        }

        /// <summary>
        /// A path ending in a separator is taken as a directory and returned unchanged. Otherwise
        /// the last segment is dropped, so "C:\a\b.txt" gives "C:\a\", and a bare "b.txt" gives
        /// "b.txt\" through RemoveLastDir.
        /// </summary>
        public static string GetPath( string sPathFile )
        {
            if ( sPathFile == "" || sPathFile == null )
                return "" ;

            if ( FileSystem.HasDirSeparator( sPathFile ) )
                return sPathFile ;

            return FileSystem.RemoveLastDir( sPathFile ) ;
        }

        /// <summary>
        /// Path.HasExtension decides whether an extension exists; the cut is then made at the last
        /// period anywhere in the string.
        /// </summary>
        public static string RemoveExtFromPathFile( string sPathFile )
        {
            if ( System.IO.Path.HasExtension( sPathFile ) == false )
                return sPathFile ;
            else
                return sPathFile.Substring( 0,
                                            sPathFile.LastIndexOf( '.' ) ) ;
        }

        public static bool GetPathFileExists( string sPathFile )
        {
            return System.IO.File.Exists( sPathFile );
        }

        /// <summary>
        /// The comparison is case-sensitive and sNewExt is expected without its period: "a.TXT"
        /// with "txt" becomes "a.txt".
        /// </summary>
        public static string ReplaceExtension( string sPathFile, string sNewExt )
        {
            if ( FileSystem.GetFileExtension( sPathFile, false ) != sNewExt )
                return FileSystem.RemoveExtFromPathFile( sPathFile ) + "." + sNewExt ;

            return sPathFile ;
        }


        /// <summary>
        /// Resolves sPathFileGiven against the base directory sInPath. Anything containing ':' is
        /// taken as absolute and returned as is. A leading separator or "./" is dropped and the
        /// rest appended. A leading "../" is replaced by the base's parent, so "../x.dat" in
        /// "C:\a\b" gives "C:\a\x.dat"; a second "../" stays in the appended text.
        /// </summary>
        public static string CompleteRelativePathFile( string sPathFileGiven, string sInPath )
        {
            // The base gets its trailing separator first so every branch below can concatenate
            // directly.
            sInPath = FileSystem.AddDirSeparator( sInPath );

            if ( sPathFileGiven == "" ) return "" ;

            int i = sPathFileGiven.IndexOf( ':' );
            if ( i >= 0 )
                return sPathFileGiven ;

            if ( sPathFileGiven.StartsWith( System.IO.Path.DirectorySeparatorChar.ToString( ) ) ||
                 sPathFileGiven.StartsWith( System.IO.Path.AltDirectorySeparatorChar.ToString( ) ) )
                return sInPath + sPathFileGiven.Substring( 1, sPathFileGiven.Length - 1 ) ;

            else if ( sPathFileGiven.StartsWith( "." + System.IO.Path.DirectorySeparatorChar.ToString( ) ) ||
                      sPathFileGiven.StartsWith( "." + System.IO.Path.AltDirectorySeparatorChar.ToString( ) ) )
                return sInPath +  sPathFileGiven.Substring( 2, sPathFileGiven.Length - 2 );

            else if ( sPathFileGiven.StartsWith( ".." + System.IO.Path.DirectorySeparatorChar.ToString( ) ) ||
                      sPathFileGiven.StartsWith( ".." + System.IO.Path.AltDirectorySeparatorChar.ToString( ) ) )
                return FileSystem.RemoveLastDir( sInPath ) + sPathFileGiven.Substring( 3, sPathFileGiven.Length - 3 );

            return sInPath + sPathFileGiven ;
        }

        /// <summary>
        /// Relative here means only that no volume separator appears; a rooted path such as "\data"
        /// counts as relative.
        /// </summary>
        public static bool IsRelativePathFile( string sPathFile )
        {
            return sPathFile.Contains( System.IO.Path.VolumeSeparatorChar.ToString( ) ) == false ;
        }

        /// <summary>
        /// Returns true when the file lies in the root, below it, or below the root's parent.
        /// Otherwise it returns false with sRelPathFile left as the input. The comparisons are
        /// culture-sensitive and case-sensitive.
        /// </summary>
        public static bool GetRelativePathFile( string sAbsPathFile, string sRootPath, out string sRelPathFile )
        {
            string match;

            sRelPathFile = sAbsPathFile;

            if ( sRootPath == "" )
                return false ;

            // Both sides are trimmed and end in a separator, so roots "C:\r" and "C:\r\" compare
            // alike.
            match = FileSystem.AddDirSeparator( FileSystem.GetPath( sAbsPathFile ).Trim( ) );
            sRootPath = FileSystem.AddDirSeparator( sRootPath.Trim( ) );

            if ( match.Equals( sRootPath, StringComparison.CurrentCulture ) ) // equals
            {
                sRelPathFile = FileSystem.GetFileName( sAbsPathFile );
                return true ;
            }
            else if ( match.StartsWith( sRootPath, StringComparison.CurrentCulture ) ) // starts with
            {
                sRelPathFile = FileSystem.GetFileName( sAbsPathFile );
                // For root "C:\r\" and file "C:\r\s\f.txt", match is "C:\r\s\", the part after the
                // root is "s\", and the result is ".\s\f.txt".
                sRelPathFile = "." + System.IO.Path.DirectorySeparatorChar +
                               match.Substring( sRootPath.Length ) + sRelPathFile;
                return true ;
            }
            else
            {
                string sBase ;

                // Only one level up is tried: for root "C:\r\" and file "C:\q\f.txt" the base is
                // "C:\" and the result "..\q\f.txt".
                sBase = FileSystem.RemoveLastDir( sRootPath );
                if ( match.StartsWith( sBase, StringComparison.CurrentCulture ) ) // starts with
                {
                    sRelPathFile = FileSystem.GetFileName( sAbsPathFile );
                    sRelPathFile = ".." + System.IO.Path.DirectorySeparatorChar +
                                   match.Substring( sBase.Length ) + sRelPathFile ;
                    return true ;
                }
            }

            return false ;
        }

        /// <summary>
        /// Drops the last segment with any trailing separator and returns the parent ending in a
        /// separator: "C:\a\b\" and "C:\a\b" both give "C:\a\".
        /// </summary>
        public static string RemoveLastDir( string sPath )
        {
            int index, i ;

            sPath = FileSystem.RemoveDirSeparator( sPath );

            index = sPath.LastIndexOf( System.IO.Path.DirectorySeparatorChar );
            i     = sPath.LastIndexOf( System.IO.Path.AltDirectorySeparatorChar );

            if ( index < 0 && i < 0 )
                return AddDirSeparator( sPath ) ;

            if ( i > index ) index = i ;

            return FileSystem.AddDirSeparator(
                                sPath.Substring( 0, index ) ) ;
        }

        /// <summary>
        /// Keeps the leading separator of the last segment: "C:\a\b\" gives "\b". A path without
        /// separators gives an empty string.
        /// </summary>
        public static string GetLastDir( string sPath )
        {
            int index, i ;

            sPath = FileSystem.RemoveDirSeparator( sPath );

            index = sPath.LastIndexOf( System.IO.Path.DirectorySeparatorChar );
            i     = sPath.LastIndexOf( System.IO.Path.AltDirectorySeparatorChar );

            if ( index < 0 && i < 0 )
                return "" ;

            if ( i > index ) index = i ;

            return sPath.Substring( index ) ;
        }

        /// <summary>
        /// A missing file gives false with an empty array. Any exception gives false instead of
        /// propagating; laBytes is then null only if the failure came before the buffer was
        /// allocated.
        /// </summary>
        public static bool ReadBytes( string sPathFile, out byte[] laBytes )
        {
            laBytes = null;

            try {
                if ( File.Exists( sPathFile ) == false)
                {
                    laBytes = new byte[ 0 ] ;
                    return false ;
                }

                long len;
                FileStream fs ;

                // FileShare.Read lets other handles open the file for reading while this one is
                // open.
                fs = File.Open( sPathFile, FileMode.Open, FileAccess.Read, FileShare.Read );
                using ( fs ) {
                    len = fs.Length;

                    // The buffer is sized once from the stream length at open and filled with a
                    // single Read call.
                    laBytes = new byte[ len ] ;

                    fs.Read( laBytes, 0, (int)len ) ;
                    fs.Close( ) ;
                }
            } catch {
                return false ;
            }

            return true ;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file. Exceptions are not caught and reach the
        /// caller; the file is closed first.
        /// </summary>
        public static bool SaveBytes( string sPathFile, byte[ ] laBytes )
        {
            FileStream fs;

            fs = File.Open( sPathFile, FileMode.Create );
            using ( fs ) {
                fs.Write( laBytes, 0, laBytes.Length ) ;
                fs.Close( );
            }

            return true ;
        }

        /// <summary>
        /// Uses the platform's invalid path set, which lets separators through, unlike the file
        /// name set below.
        /// </summary>
        public static bool ContainsInvalidPathChars( string sPath )
        {
            char[] c;

            c = System.IO.Path.GetInvalidPathChars();
            if ( sPath.IndexOfAny( c ) >= 0 )
                return true ;

            return false ;
        }

        public static bool ContainsInvalidFileNameChars( string sFileName )
        {
            char[] c;

            c = System.IO.Path.GetInvalidFileNameChars( );
            if ( sFileName.IndexOfAny( c ) >= 0 )
                return true ;

            return false ;
        }

        /// <summary>
        /// Checks the directory part and the name part separately, since separators are legal in
        /// the first but not in the second.
        /// </summary>
        public static bool ContainsInvalidPathFileChars( string sPathFile )
        {
            if ( FileSystem.ContainsInvalidPathChars( FileSystem.GetPath( sPathFile ) ) )
                return true ;

            if ( FileSystem.ContainsInvalidFileNameChars( FileSystem.GetFileName( sPathFile ) ) )
                return true ;

            return false ;
        }

    }

}
