/*
 * Command-line tool that either unpacks every resource of an ERF-format archive into a folder or
 * packs files and folders into a new or existing archive. Main reads the archive path, a mode word
 * and one or more further paths, then dispatches on the mode. Any exception is reduced to its
 * message on the console. In pack mode, RemoveFromERF first drops any entry with the same file
 * name as an input, and then the new resource is appended. The archive is written only when at
 * least one input was added, and an existing archive is replaced through a temporary file.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace packistani
{
    class Program
    {
        static void Main(string[] args)
        {
            // With fewer than three arguments the usage text is shown. Otherwise args[0] is the
            // archive, args[1] the mode, and args[2] onward are inputs or the output folder.
            if (args.Length > 2) // "file, to/from, inputs or output"
            {
                try
                {
                    bool somethingChanged = false;

                    // The mode word is matched case-insensitively, so "TO" from the help text
                    // works. An unknown mode falls to default and does nothing.
                    switch (args[1].ToLower())
                    {
                        case "to":
                            // Unpacking takes exactly one output folder, so any extra argument
                            // ends this case without writing anything.
                            if (args.Length != 3)
                            {
                                break;
                            }

                            // Unpacking needs the archive to exist. Otherwise only the message
                            // below is printed.
                            if (File.Exists(args[0]))
                            {
                                // this is an existing file, will decompress case

                                // open hakfile
                                DaltaVex.IO.ERF.ERFFile hakFile = new DaltaVex.IO.ERF.ERFFile(args[0], true);

                                // check if out directory exists
                                if (!Directory.Exists(args[2]))
                                {
                                    // create if not
                                    Directory.CreateDirectory(args[2]);
                                }

                                // extract every resource
                                foreach (DaltaVex.IO.ERF.ERFResource item in hakFile.Resources)
                                {
                                    // Entries are written under the file name part of their
                                    // FullName, so a name holding folder parts still lands in the
                                    // output folder; an existing file with that name is overwritten.
                                    item.SaveData(args[2] + "\\" + Path.GetFileName(item.FullName));
                                }

                                hakFile.Dispose();
                            }
                            else
                            {
                                Console.WriteLine("i don't understand your commandline...");
                            }
                            break;

                        case "from":
                            // openfile
                            DaltaVex.IO.ERF.ERFFile archive;

                            // An existing archive is opened and extended. A missing one is created
                            // empty, with its type code taken from the path's extension.
                            if (File.Exists(args[0]))
                            {
                                // open for update
                                archive = new DaltaVex.IO.ERF.ERFFile(args[0], true);
                            }
                            else
                            {
                                // new file
                                archive = new DaltaVex.IO.ERF.ERFFile();

                                // EndsWith is case-sensitive here, so a path ending in ".HAK"
                                // reaches the exception below.
                                if (args[0].EndsWith(".hak"))
                                {
                                    // Each type code is four characters, padded with a trailing
                                    // space.
                                    archive.FileHeader.FileType = "HAK ";
                                }
                                else if (args[0].EndsWith(".erf"))
                                {
                                    archive.FileHeader.FileType = "ERF ";
                                }
                                else if (args[0].EndsWith(".mod"))
                                {
                                    archive.FileHeader.FileType = "MOD ";
                                }
                                else if (args[0].EndsWith(".pwc"))
                                {
                                    // A .pwc archive gets the plain ERF type code.
                                    archive.FileHeader.FileType = "ERF ";
                                }
                                else
                                {
                                    // This is thrown before any input is looked at, so nothing is
                                    // written, and the catch prints the message.
                                    throw new Exception("unsupported file extension!");
                                }
                            }

                            // Every argument from args[2] on is either a file, a folder whose
                            // top-level files are added, or skipped. Directory.GetFiles without
                            // options does not descend into subfolders.
                            for (int i = 2; i < args.Length; i++)
                            {
                                // checkfileorfolder
                                if (File.Exists(args[i]))
                                {
                                    // is a file
                                    DaltaVex.IO.ERF.ERFResource resource = new DaltaVex.IO.ERF.ERFResource();
                                    // The new resource carries only the input's path on disk.
                                    resource.DiskFilename = args[i];

                                    // remove old version
                                    RemoveFromERF(args[i], archive);

                                    // add new installation
                                    archive.Resources.Add(resource);

                                    // i have a file!
                                    somethingChanged = true;
                                }
                                else if (Directory.Exists(args[i]))
                                {
                                    // add the files of the folder
                                    foreach (string file in Directory.GetFiles(args[i]))
                                    {
                                        // These are the same replace-then-append steps as for a
                                        // single file, repeated for each file directly inside the
                                        // folder.
                                        DaltaVex.IO.ERF.ERFResource resource = new DaltaVex.IO.ERF.ERFResource();
                                        resource.DiskFilename = file;

                                        // remove old version
                                        RemoveFromERF(file, archive);

                                        // add new installation
                                        archive.Resources.Add(resource);

                                        // i have a file!
                                        somethingChanged = true;
                                    }
                                }
                                else
                                {
                                    // skip this one
                                    Console.WriteLine("skipping " + args[i]);
                                }
                            }

                            // If no input existed, nothing is saved, and an existing archive file
                            // is left as it was.
                            if (somethingChanged)
                            {
                                // update build year / day
                                archive.FileHeader.BuildDay = (uint)DateTime.Now.DayOfYear;
                                // The year is stored as an offset from 1900, so 2024 becomes 124.
                                // The day of year runs from 1 to 366.
                                archive.FileHeader.BuildYear = (uint)(DateTime.Now.Year - 1900);

                                if (File.Exists(args[0]))
                                {
                                    // The archive was opened from args[0], so it is saved to a
                                    // temporary file and disposed first. Only then is the original
                                    // deleted and the temporary file moved into its path.
                                    string tempFile = Path.GetTempFileName();

                                    archive.Save(tempFile);
                                    archive.Dispose();
                                    File.Delete(args[0]);
                                    File.Move(tempFile, args[0]);
                                }
                                else
                                {
                                    archive.Save(args[0]);
                                    archive.Dispose();
                                }
                            }
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception exp)
                {
                    // Any failure, including an unsupported extension, ends the run with just its
                    // message on the console.
                    Console.WriteLine(exp.Message);
                }
            }
            else
            {
                // display bloody help
                Console.WriteLine("Robin's packistani (ERFinder's little brother)");
                Console.WriteLine("===================================== =========");
                Console.WriteLine("-> packistani.exe erf-file FROM input");
                Console.WriteLine("-> packistani.exe erf-file TO output");
                Console.WriteLine("-> 'erf-file' may be any new or existing erf-format file (mod, hak, erf, pwc)");
                Console.WriteLine("-> 'input' may be any numper of files or folders");
                Console.WriteLine("-> 'output' may be any folder, will be created if needed");
            }
        }

        /// <summary>
        /// Removes every entry of erf named as the file of the given path, compared case-insensitively.
        /// </summary>
        private static void RemoveFromERF(string filename, DaltaVex.IO.ERF.ERFFile erf)
        {
            // Matches are collected first and removed in a second loop, because removing from
            // erf.Resources inside the foreach over it could break that enumeration.
            List<DaltaVex.IO.ERF.ERFResource> toDel = new List<DaltaVex.IO.ERF.ERFResource>();

            foreach (DaltaVex.IO.ERF.ERFResource item in erf.Resources)
            {
                // Match is by file name, case-insensitive: "C:\\mods\\a.tga" replaces an entry named
                // "a.tga", but not one named "ga".
                if (Path.GetFileName(filename).ToLower() == item.FullName.ToLower())
                {
                    toDel.Add(item);
                }
            }

            foreach (DaltaVex.IO.ERF.ERFResource item in toDel)
            {
                // Every matching entry is removed, so an archive holding two entries with that
                // name has none left before the caller appends the new resource.
                erf.Resources.Remove(item);
            }
        }
    }
}
