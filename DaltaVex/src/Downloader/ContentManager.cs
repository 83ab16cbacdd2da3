/*
 * Builds the download content for a module and, optionally, its campaign. It loads or creates
 * per-folder XML download indices and a server list, scans resource files into those indices, and
 * counts how many files and bytes are out of date. Staging then compresses each out-of-date
 * resource into the client output folder and appends manifest lines to hashlist.txt there. A
 * separate pass copies server-required files whose hashes differ into a server folder layout. The
 * usual order is the constructor, InitializeCampaign and InitializeModule, the Add calls, then the
 * Stage and Save calls; progress and errors go out through events rather than exceptions.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using SevenZip;
using System.Collections.Generic;
using DaltaVex.Utils;

namespace DaltaVex.Downloader
{
    /// <summary>
    /// Holds one index per content folder, and either may be null. Most readers check them for
    /// null, but AddFile, AddDownloadableResource and GetDownloadableResources expect the relevant
    /// index to be loaded.
    /// </summary>
    public class ContentManager
    {
        // indices for client
        private DownloadableContentList m_moduleIndices;
        /// <summary>
        /// Null when no campaign is in use; InitializeCampaign with a null repository clears it.
        /// </summary>
        private DownloadableContentList m_campaignIndices;

        /// <summary>
        /// Receives compressed files and the client hashlist.txt; the constructor creates the
        /// folder if it is missing.
        /// </summary>
        private String m_clientOutputPath;
        /// <summary>
        /// Root of the tlk, hak, modules and campaigns folders built by
        /// StageServerRequiredResources; the setter does not create the folder.
        /// </summary>
        private String m_serverOutputPath;

        /// <summary>
        /// Cancel flag, shared with CallbackHandler through CancelAction; ResetScanResults and
        /// Clear reset it.
        /// </summary>
        private bool m_bCancel;

        // client files to output
        private long m_numberOfFilesToStage;
        /// <summary>
        /// Both counters grow in AddFile and AddDownloadableResource for each resource that is not
        /// UpToDate, and shrink in stageItems after each successful compression, so after staging
        /// they hold what is left. Example: scanning two changed files of 100 and 300 bytes gives 2
        /// files and 400 bytes; if the second file fails to compress, staging leaves 1 and 300.
        /// </summary>
        private long m_lNumberOfBytesToStage;

        // default set of download server infomation
        private DownloadServerList m_servers;

        /// <summary>
        /// One progress sink reused for every compression; stageItems sets its Resource before each
        /// file and clears it at the end.
        /// </summary>
        private CallbackHandler m_callbackHandler;

        /// <summary>
        /// Raised twice per scanned file: first with bBegin true and status Invalid, then with
        /// bBegin false and the resource's resulting status.
        /// </summary>
        public event ContentItemScanHandler ContentItemScanning;
        /// <summary>
        /// Receives BeginCompress with the file size, ProgressCompress with byte deltas and
        /// EndCompress with zeros; with no subscriber, progress callbacks return before the cancel
        /// check.
        /// </summary>
        public event ContentItemCompressingHandler ContentItemCompresssing;
        /// <summary>
        /// Raised by stageServerResource: once with bBegin true before the hash check, and again
        /// with Modified only when the file is about to be copied.
        /// </summary>
        public event ContentItemScanHandler ServerContentItemScanning;
        /// <summary>
        /// Load, scan, stage and save failures are reported here instead of thrown; with no
        /// subscriber they are dropped.
        /// </summary>
        public event ErrorHandler ErrorOccurred;

        #region Actions
        /// <summary>
        /// Tells an ErrorOccurred subscriber which step failed.
        /// </summary>
        public enum Activity
        {
            Initialization,
            ClientFileScan,
            ClientFileStage,
            ServerFileScan,
            ServerFileCopy,
            SaveServerList,
            LoadServerList,
            LoadContentList,
            SaveContentList,
            SaveIndices,
        }
        #endregion

        #region Client Output
        /// <summary>
        /// Thrown from inside the compressor's progress callback to unwind out of compressTo;
        /// stageItems catches it and stops its loop.
        /// </summary>
        private class StagingCanceledException : System.Exception
        {
            public StagingCanceledException() { }
        }

        /// <summary>
        /// Adapts the LZMA ICodeProgress callback to the ContentItemCompresssing event, turning
        /// cumulative input sizes into per-call deltas.
        /// </summary>
        private class CallbackHandler : ICodeProgress
        {
            public ContentManager Manager;
            public long LastProgress;
            public DownloadableResource Resource;

            public CallbackHandler(ContentManager m)
            { Manager = m; }

            /// <summary>
            /// inSize is the cumulative count of input bytes read, so inSize minus LastProgress is
            /// the count since the previous call. Example: calls with 1000 and then 2500 report
            /// 1000 and then 1500, and LastProgress ends at 2500.
            /// </summary>
            public void SetProgress(long inSize, long outSize)
            {
                // Cancellation is checked only when a compress subscriber and a current resource
                // are set; without a subscriber, compression runs to the end.
                if ((Manager.ContentItemCompresssing == null) || (Resource == null))
                { return; }

                if (Manager.CancelAction)
                {
                    // Reset so the next resource starts its deltas from zero; the throw aborts
                    // compressTo mid-stream.
                    this.LastProgress = 0;
                    throw new StagingCanceledException();
                }

                Manager.ContentItemCompresssing(Resource.Name, ContentManager.NotificationType.ProgressCompress, inSize - LastProgress, 0); LastProgress = inSize;
            }
        }
        #endregion

        #region Notification types
        /// <summary>
        /// bBegin is true for the start notification, which carries Status.Invalid, and false for
        /// the final status.
        /// </summary>
        public delegate void ContentItemScanHandler(String sName, DownloadableResource.Status status, bool bBegin);

        public enum NotificationType
        {
            BeginCompress,
            ProgressCompress,
            EndCompress
        }

        /// <summary>
        /// lProgressSinceLastNotification is a delta, not a running total, so a listener sums it;
        /// lCurrentFileSize is non-zero only on BeginCompress.
        /// </summary>
        public delegate void ContentItemCompressingHandler(String sName, NotificationType eType, long lProgressSinceLastNotification, long lCurrentFileSize);

        /// <summary>
        /// sResourceName is a file name or a path, depending on which step failed.
        /// </summary>
        public delegate void ErrorHandler(Activity activity, String sResourceName, String sErrorMessage);
        #endregion

        /// <summary>
        /// Setting this to true stops AddDirectoryRepositoryContents at its next entry and stops
        /// the current compression at its next progress callback. It stays set until
        /// ResetScanResults or Clear.
        /// </summary>
        public bool CancelAction
        {
            get { return m_bCancel; }
            set { m_bCancel = value; }
        }

        public long NumberOfFilesToStage
        {
            get { return m_numberOfFilesToStage; }
        }

        public long NumberOfBytesToStage
        {
            get { return m_lNumberOfBytesToStage; }
        }

        public DownloadServerList DownloadServers
        {
            get { return m_servers; }
        }
        /// <summary>
        /// Adds NumDownloadable of each loaded index and counts a missing index as zero;
        /// GetDownloadableResources sizes its array from this value.
        /// </summary>
        public long ResourceCount
        {
            get
            {
                Int32 count = m_campaignIndices == null ? 0 : m_campaignIndices.NumDownloadable;
                count += m_moduleIndices == null ? 0 : m_moduleIndices.NumDownloadable;
                return count;
            }
        }



        public String ServerStagingPath
        {
            get { return m_serverOutputPath; }
            set { m_serverOutputPath = value; }
        }

        public String ClientStagingPath
        {
            get { return m_clientOutputPath; }
        }

        /// <summary>
        /// Creates both output folders if they are missing; the indices and server list stay null
        /// until the Initialize methods run.
        /// </summary>
        public ContentManager(String sClientOutputPath, String sServerOutputPath)
        {
            if (!System.IO.Directory.Exists(sClientOutputPath))
            {
                System.IO.Directory.CreateDirectory(sClientOutputPath);
            }

            if (!System.IO.Directory.Exists(sServerOutputPath))
            {
                System.IO.Directory.CreateDirectory(sServerOutputPath);
            }

            m_serverOutputPath = sServerOutputPath;
            m_clientOutputPath = sClientOutputPath;

            m_callbackHandler = new CallbackHandler(this);
        }

        #region Initialization
        /// <summary>
        /// Loads the campaign's nwn2downloadindex.xml, or starts an empty index if the file is
        /// absent; loadIndices writes the result back to the folder either way.
        /// </summary>
        public void InitializeCampaign(IO.DirectoryResourceRepository campaignRepository)
        {
            if (campaignRepository == null)
            {
                m_campaignIndices = null;
                return;
            }

            String sIndicesPath = Path.Combine(campaignRepository.DirectoryName, @"nwn2downloadindex.xml");
            m_campaignIndices = loadIndices(sIndicesPath, campaignRepository);
        }

        /// <summary>
        /// Besides loading the index, reads nwn2downloadservers.xml into m_servers, whose
        /// DefaultServerId the Add methods and ResetAllResourcesToDefaultServer use.
        /// </summary>
        public void InitializeModule(IO.DirectoryResourceRepository moduleRepository)
        {
            if (moduleRepository == null)
            {
                m_moduleIndices = null;
                return;
            }

            // load up indices from this folder (if present)
            String sIndicesPath = Path.Combine(moduleRepository.DirectoryName, @"nwn2downloadindex.xml");
            m_moduleIndices = loadIndices(sIndicesPath, moduleRepository);

            // load up the server list from this folder
            TextReader reader = null;
            String sServerPath = Path.Combine(moduleRepository.DirectoryName, @"nwn2downloadservers.xml");
            try
            {
                reader = new StreamReader(sServerPath);

                XmlSerializer serializer = new XmlSerializer(typeof(DownloadServerList));
                m_servers = (DownloadServerList)serializer.Deserialize(reader);
                m_servers.FileName = sServerPath;
            }
            catch (System.Exception e)
            {
                // On any read or parse failure, an existing server list is kept and pointed at
                // this folder's file; otherwise a new list is made. The list is then written out
                // and the error is still reported.
                if (m_servers != null)
                {
                    m_servers.FileName = sServerPath;
                }
                else
                {
                    m_servers = new DownloadServerList(sServerPath);
                }
                SaveServers(moduleRepository);
                if (this.ErrorOccurred != null)
                {
                    ErrorOccurred(Activity.LoadServerList, sServerPath, e.Message);
                }
            }
            finally
            {
                try
                {
                    // reader is still null if the StreamReader could not be opened; the exception
                    // Close then raises is swallowed.
                    reader.Close();
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Returns null only for a null repository. Otherwise it returns the list read from disk,
        /// or an empty list named after the file if the file is missing or fails to parse.
        /// ShortName is set to the file name because AddDirectoryRepositoryContents and SaveList
        /// use it to locate the file.
        /// </summary>
        private DownloadableContentList loadIndices(String sIndicesPath, IO.DirectoryResourceRepository repository)
        {
            TextReader reader = null;
            DownloadableContentList resultingIndices = null;

            if (repository == null)
            {
                return null;
            }

            try
            {
                if (File.Exists(sIndicesPath))
                {
                    reader = new StreamReader(sIndicesPath);

                    XmlSerializer serializer = new XmlSerializer(typeof(DownloadableContentList));
                    resultingIndices = (DownloadableContentList)serializer.Deserialize(reader);
                    resultingIndices.ShortName = Path.GetFileName(sIndicesPath);
                }
                else
                {
                    resultingIndices = new DownloadableContentList(Path.GetFileName(sIndicesPath));
                }
            }
            catch (System.Exception e)
            {
                resultingIndices = new DownloadableContentList(Path.GetFileName(sIndicesPath));
                if (this.ErrorOccurred != null)
                {
                    ErrorOccurred(Activity.LoadContentList, sIndicesPath, e.Message);
                }
            }
            finally
            {
                try
                {
                    reader.Close();
                }
                catch (Exception)
                {
                }

                // Saving inside finally writes the index back on every load, including a freshly
                // created empty one after a parse error.
                SaveList(resultingIndices, repository);
            }

            return resultingIndices;
        }

        public DownloadableContentList ModuleContentList
        {
            get { return m_moduleIndices; }
        }

        public DownloadableContentList CampaignContentList
        {
            get { return m_campaignIndices; }
        }

        /// <summary>
        /// Clears the staging counters and the cancel flag before a new scan and keeps the loaded
        /// indices.
        /// </summary>
        public void ResetScanResults()
        {
            m_lNumberOfBytesToStage = 0;
            m_numberOfFilesToStage = 0;
            m_bCancel = false;
        }

        /// <summary>
        /// Also drops both indices; the server list and output paths stay.
        /// </summary>
        public void Clear()
        {
            m_lNumberOfBytesToStage = 0;
            m_numberOfFilesToStage = 0;
            m_bCancel = false;

            m_moduleIndices = null;
            m_campaignIndices = null;
        }

        #endregion

        #region AddResources
        /// <summary>
        /// Adds each file of a folder to the module or campaign index, chosen by bModule. A folder
        /// whose name contains records or warehouse is skipped whole, and this match is
        /// case-sensitive.
        /// </summary>
        public void AddDirectoryRepositoryContents(bool bModule, IO.DirectoryResourceRepository repos, DownloadableResource.FileType type)
        {
            if (repos.DirectoryName.Contains(@"records") || repos.DirectoryName.Contains(@"warehouse"))
            {
                return;
            }

            foreach (IO.IResourceEntry entry in repos.Resources)
            {
                // Checked once per entry, so cancel takes effect between files.
                if (m_bCancel)
                {
                    return;
                }

                //filter out module and campign nwn2downloadindex.xml, nwn2downloadservers.xml
                String sPath = Path.Combine(repos.DirectoryName, entry.FullName);

                // Subfolder entries are skipped; only files are indexed.
                if (Directory.Exists(sPath))
                {
                    continue;
                }

                // do not add the manifest
                if ((m_campaignIndices != null) &&
                    (sPath.Equals(Path.Combine(repos.DirectoryName, m_campaignIndices.ShortName), StringComparison.InvariantCultureIgnoreCase)))
                {
                    continue;
                }

                if ((m_moduleIndices != null) &&
                    (sPath.Equals(Path.Combine(repos.DirectoryName, m_moduleIndices.ShortName), StringComparison.InvariantCultureIgnoreCase)))
                {
                    continue;
                }

                // The index files are matched by their ShortName within this folder, but the
                // server list is matched by its full saved path.
                if ((m_servers != null) && (sPath.Equals(m_servers.FileName, StringComparison.InvariantCultureIgnoreCase)))
                {
                    continue;
                }

                // The chosen index must be loaded, because AddDownloadableResource reads it for
                // every client-required file.
                AddDownloadableResource(bModule ? m_moduleIndices : m_campaignIndices, sPath, type);
            }
        }

        /// <summary>
        /// Adds one file by path, without the client-required filter that folder scans apply. The
        /// lookup uses only the file name, so same-named files from different folders share one
        /// entry. If the file is missing on disk, a ClientFileScan error is reported and nothing is
        /// counted.
        /// </summary>
        public void AddFile(bool bModule, String sOriginalPath, DownloadableResource.FileType type)
        {
            DownloadableContentList index = bModule ? m_moduleIndices : m_campaignIndices;

            String sFileName = Path.GetFileName(sOriginalPath);
            DownloadableResource resource = index.getResourceByName(sFileName);

            if (ContentItemScanning != null)
            {
                ContentItemScanning(sFileName, DownloadableResource.Status.Invalid, true);
            }

            // An unknown name creates a new entry on the default server; a FileNotFoundException
            // from this step is the missing-file case.
            if (resource == null)
            {
                try
                {
                    // new file, copy it over and add it to the index
                    resource = new DownloadableResource(sOriginalPath, type, m_servers.DefaultServerId);
                    index.AddResource(resource);
                }
                catch (FileNotFoundException)
                {
                    if (this.ErrorOccurred != null)
                    {
                        ErrorOccurred(Activity.ClientFileScan, Path.GetFileName(sOriginalPath), @"Unable to locate file on disk!");
                    }

                    return;
                }
            }
            else
            {
                // compare hash to determine in sync or not
                resource.SynchronizeToDisk(sOriginalPath, m_clientOutputPath);
            }

            // Any status other than UpToDate, whether new or changed, adds to the staging totals.
            if (resource.ResourceStatus != DownloadableResource.Status.UpToDate)
            {
                m_numberOfFilesToStage++;
                m_lNumberOfBytesToStage += resource.Size;
            }

            if (ContentItemScanning != null)
            {
                ContentItemScanning(sFileName, resource.ResourceStatus, false);
            }
        }

        /// <summary>
        /// Same flow as AddFile, but for folder scans. Files that
        /// CommonUtils.IsClientRequiredResource rejects return null without any event. File errors
        /// are not caught here, so they reach the caller.
        /// </summary>
        private DownloadableResource AddDownloadableResource(DownloadableContentList index, String sFilePath, DownloadableResource.FileType type)
        {
            DownloadableResource resource = null;

            String sResourceName = Path.GetFileName(sFilePath);

            if (!CommonUtils.IsClientRequiredResource(sFilePath, true))
            {
                return null;
            }

            if (ContentItemScanning != null)
            {
                ContentItemScanning(sResourceName, DownloadableResource.Status.Invalid, true);
            }

            // An existing entry is matched by file name and re-synchronized against the disk copy
            // and the client output folder, which sets its status.
            resource = index.getResourceByName(sResourceName);

            if (resource == null)
            {
                // new file, copy it over and add it to the index
                resource = new DownloadableResource(sFilePath, type, m_servers.DefaultServerId);
                index.AddResource(resource);
            }
            else
            {
                // compare hash to determine in sync or not
                resource.SynchronizeToDisk(sFilePath, m_clientOutputPath);
            }

            if (resource.ResourceStatus != DownloadableResource.Status.UpToDate)
            {
                m_numberOfFilesToStage++;
                m_lNumberOfBytesToStage += resource.Size;
            }

            if (this.ContentItemScanning != null)
            {
                if (resource != null)
                {
                    ContentItemScanning(resource.Name, resource.ResourceStatus, false);
                }
            }

            return resource;
        }
        #endregion

        #region Staging Client Files
        /// <summary>
        /// Appends to hashlist.txt in the client output folder, so the campaign pass, the module
        /// pass and repeated runs accumulate in one file; the leading blank line separates each
        /// pass.
        /// </summary>
        private void stageItems(DownloadableContentList list)
        {
            if (list == null)
            {
                return;
            }

            TextWriter manifestWriter = new StreamWriter(Path.Combine(m_clientOutputPath, @"hashlist.txt"), true);
            manifestWriter.WriteLine();

            foreach (DownloadableResource resource in list.Resources)
            {
                // Only resources the scan found out of date are compressed.
                if (resource.ResourceStatus == DownloadableResource.Status.UpToDate)
                {
                    continue;
                }

                try
                {
                    // The callback handler is shared, so its resource and delta base are reset
                    // before each file.
                    m_callbackHandler.Resource = resource;
                    m_callbackHandler.LastProgress = 0;

                    if (ContentItemCompresssing != null)
                    {
                        ContentItemCompresssing(resource.Name, NotificationType.BeginCompress, 0, resource.Size);
                    }

                    // write one manifest line per server of the resource
                    List<String> serverIds = resource.GetServerIds();
                    // Writes one manifest line per server id: a known server adds its text after a
                    // separator, and an id not in m_servers gets the plain suffix line. With no
                    // server ids, a non-empty URL override takes the server's place.
                    if (serverIds.Count > 0)
                    {
                        foreach (String serverId in serverIds)
                        {
                            DownloadServer server = m_servers.getServerById(serverId);
                            if (server == null)
                            {
                                manifestWriter.WriteLine(resource.Name + @"MANIFEST_SUFFIX");
                            }
                            else
                            {
                                manifestWriter.WriteLine(resource.Name + @"MANIFEST_SUFFIX_SEPARATOR" + server.ToString());
                            }
                        }
                    }
                    else if ((resource.URLOverride == null) || (resource.URLOverride.Length == 0))
                    {
                        manifestWriter.WriteLine(resource.Name + @"MANIFEST_SUFFIX");
                    }
                    else
                    {
                        manifestWriter.WriteLine(resource.Name + @"MANIFEST_SUFFIX_SEPARATOR" + resource.URLOverride);
                    }

                    // The manifest line is written before compressing, so a file that fails still
                    // has its line. The counters fall only on success, so failed and canceled
                    // files stay counted.
                    resource.compressTo(m_clientOutputPath, m_callbackHandler);
                    m_numberOfFilesToStage--;
                    m_lNumberOfBytesToStage -= resource.Size;
                }
                catch (StagingCanceledException)
                {
                    // Cancel ends the whole pass, but the finally below still sends EndCompress
                    // for this file first.
                    break;
                }
                catch (System.Exception e)
                {
                    // Other failures are reported, and the loop moves on to the next resource.
                    if (this.ErrorOccurred != null)
                    {
                        ErrorOccurred(Activity.ClientFileStage, resource.Name, e.Message);
                    }
                }
                finally
                {
                    if (ContentItemCompresssing != null)
                    {
                        ContentItemCompresssing(resource.Name, NotificationType.EndCompress, 0, 0);
                    }
                }
            }

            try
            {
                manifestWriter.Close();
            }
            catch (System.Exception) { }

            // Cleared so that progress calls made outside staging return early.
            m_callbackHandler.Resource = null;
        }

        /// <summary>
        /// Campaign resources go first, then the module's; a null index is skipped.
        /// </summary>
        public void StageClientRequiredResources()
        {
            stageItems(m_campaignIndices);
            stageItems(m_moduleIndices);
        }
        #endregion

        /// <summary>
        /// Each loaded index removes its own deleted entries.
        /// </summary>
        public void ClearDeletedContent()
        {
            if (m_campaignIndices != null)
            {
                m_campaignIndices.ClearDeletedResources();
            }

            if (m_moduleIndices != null)
            {
                m_moduleIndices.ClearDeletedResources();
            }
        }

        #region Staging Server Files
        /// <summary>
        /// Copies one file to sRelativeTargetPath under the server folder and logs that relative
        /// path in the manifest, unless the target already has the same MD5. bForceStage skips the
        /// IsServerRequiredResource filter. Hash and copy failures are reported as ServerFileCopy
        /// errors rather than thrown.
        /// </summary>
        private void stageServerResource(TextWriter txtOut, String sResourceName, String sRelativeTargetPath, String sOriginalPath, bool bForceStage)
        {
            if (!bForceStage)
            {
                if (!CommonUtils.IsServerRequiredResource(sOriginalPath))
                {
                    return;
                }
            }

            string sTargetPath = System.IO.Path.Combine(m_serverOutputPath, sRelativeTargetPath);

            if (this.ServerContentItemScanning != null)
            {
                ServerContentItemScanning(sResourceName, DownloadableResource.Status.Invalid, true);
            }

            // try to copy resource to destination - via hash compare only!
            try
            {
                // Identical content means no copy and no manifest line. A missing source skips the
                // comparison, so it still writes its manifest line and Modified event before
                // File.Copy throws into the error report.
                if (File.Exists(sOriginalPath))
                {
                    if ((CommonUtils.GetHashFromFileContent(sOriginalPath, CommonUtils.HashType.MD5).Equals(CommonUtils.GetHashFromFileContent(sTargetPath, CommonUtils.HashType.MD5))))
                    {
                        // same resource!
                        return;
                    }
                }

                txtOut.WriteLine(sRelativeTargetPath);
                // overwrite anything, just make sure they are the same!
                if (this.ServerContentItemScanning != null)
                {
                    ServerContentItemScanning(sResourceName, DownloadableResource.Status.Modified, false);
                }

                File.Copy(sOriginalPath, sTargetPath, true);
            }
            catch (Exception e)
            {
                if (this.ErrorOccurred != null)
                {
                    ErrorOccurred(Activity.ServerFileCopy, sResourceName, e.Message);
                }
            }
        }

        /// <summary>
        /// Copies server-side content into the server staging folder: ERF files go to hak, the
        /// custom TLK to tlk, and folder contents to the module folder, or to the campaign folder
        /// for the import folder. It appends the relative path of each copied file to the server
        /// hashlist.txt.
        /// </summary>
        public void StageServerRequiredResources(DaltaVex.IO.IResourceManager manager, String sCampaignName, String sModuleName, String sModulePath, String sTLKPath, bool bSkipHak)
        {
            String sCampaignRelativePath = "";
            // A null or empty campaign name means no campaign; sCampaignRelativePath then stays
            // empty, so campaign-targeted files land relative to the server root.
            bool bIsCampaign = (sCampaignName != null) && (sCampaignName.Length > 0);
            bool bIsOCImport = false;
            bool bIsBase = false;

            if (bIsCampaign)
            {
                sCampaignRelativePath = Path.Combine(@"campaigns", sCampaignName);
                Directory.CreateDirectory(Path.Combine(m_serverOutputPath, sCampaignRelativePath));
            }

            TextWriter manifestWriter = new StreamWriter(Path.Combine(m_serverOutputPath, @"hashlist.txt"), true);
            manifestWriter.WriteLine();
            String sModuleRelativePath = Path.Combine(@"modules", sModuleName);

            Directory.CreateDirectory(Path.Combine(m_serverOutputPath, "tlk"));
            Directory.CreateDirectory(Path.Combine(m_serverOutputPath, "hak"));
            Directory.CreateDirectory(Path.Combine(m_serverOutputPath, sModuleRelativePath));

            // Scan all directories in the resource manager
            foreach (IO.ResourceRepository repository in manager.Repositories)
            {
                // ZIP and KEY archives are skipped; only ERF files and plain folders are staged.
                if ((repository is IO.ZIPResourceRepository) || (repository is IO.KEYResourceRepository))
                {
                    continue;
                }

                // Lowercased so that the folder filters below ignore case.
                String sLowerName = repository.Name.ToLower();
                if (sLowerName.Contains(@"records") ||
                    sLowerName.Contains(@"warehouse") ||
                    sLowerName.Contains(@"database"))
                {
                    continue;
                }

                // Check what kind of directory this is
                bIsOCImport = sLowerName.Contains(@"nwn2_ocimport");
                bIsBase = sLowerName.Contains(sModulePath);
                bool bIsHAK = sLowerName.Contains(@"nwn2_ocstandardhak");

                // The import folder is staged only for a campaign, since its files go under the
                // campaign path.
                if (bIsOCImport && !bIsCampaign)
                {
                    continue;
                }

                if (bIsHAK && bSkipHak)
                {
                    continue;
                }

                // Each ERF repository is staged as one file into hak, under the file name taken
                // from its path.
                if (repository is DaltaVex.IO.ERFResourceRepository)
                {
                    // individual ERF
                    stageServerResource(manifestWriter, Path.GetFileName(repository.Name),
                        Path.Combine("hak", Path.GetFileName(repository.Name)), repository.Name, false);
                }
                else
                {
                    // otherwise stage files of directory
                    IO.DirectoryResourceRepository directory = repository as IO.DirectoryResourceRepository;

                    if (directory != null)
                    {
                        // A folder's files go to the campaign path when it is the import folder,
                        // and to the module path otherwise.
                        foreach (IO.ResourceEntry entry in directory.Resources)
                        {
                            stageServerResource(manifestWriter, entry.FullName,
                                Path.Combine(
                                (bIsOCImport ? sCampaignRelativePath : sModuleRelativePath), entry.FullName),
                                Path.Combine(directory.DirectoryName, entry.FullName), false);
                        }
                    }
                }
            }

            // The TLK is staged only when its path is set and is not an existing directory.
            if ((sTLKPath != null) && (sTLKPath.Length > 0) && (!Directory.Exists(sTLKPath)))
            {
                // a custom TLK is a file, not a directory!
                stageServerResource(manifestWriter, Path.GetFileName(sTLKPath),
                    Path.Combine(@"tlk", Path.GetFileName(sTLKPath)), sTLKPath, false);
            }

            // Always send these entries
            ushort itlkType = BWResourceTypes.GetResourceType(@"jtlk");
            {
                // These three entries are looked up by name with bForceStage set, so they are
                // copied even if the server-required filter would reject them. The first is
                // accepted whenever it is non-null; the other two must also not be a
                // MissingResourceEntry. Each source path joins the entry's repository name and
                // file name.
                IO.IResourceEntry entry;
                entry = manager.GetEntry(new TORMERENResRef(@"currentmodule"), itlkType);

                if (entry != null)
                {
                    stageServerResource(manifestWriter, entry.FullName,
                        Path.Combine(sModuleRelativePath, entry.FullName),
                        Path.Combine(entry.Repository.Name, entry.FullName),
                        true);
                }

                entry = manager.GetEntry(new TORMERENResRef(@"module"), itlkType);

                if ((entry != null) && !(entry is IO.MissingResourceEntry))
                {
                    stageServerResource(manifestWriter, entry.FullName,
                            Path.Combine(sModuleRelativePath, entry.FullName),
                            Path.Combine(entry.Repository.Name, entry.FullName),
                            true);
                }

                entry = manager.GetEntry(new TORMERENResRef(@"nwn2_ocimport"), itlkType);

                if ((entry != null) && !(entry is IO.MissingResourceEntry))
                {
                    stageServerResource(manifestWriter, entry.FullName,
                            Path.Combine(sCampaignRelativePath, entry.FullName),
                            Path.Combine(entry.Repository.Name, entry.FullName),
                            true);
                }
                manifestWriter.Close();
            }
        }
        #endregion

        #region Saving indices and list
        /// <summary>
        /// Writes m_servers to nwn2downloadservers.xml in the module folder; errors are reported
        /// with the list's stored file name.
        /// </summary>
        public void SaveServers(IO.DirectoryResourceRepository moduleRepository)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DownloadServerList));
                TextWriter writer = new StreamWriter(Path.Combine(moduleRepository.DirectoryName, @"nwn2downloadservers.xml"));
                serializer.Serialize(writer, m_servers);
                writer.Close();
            }
            catch (System.Exception e)
            {
                if (this.ErrorOccurred != null)
                {
                    ErrorOccurred(Activity.SaveServerList, m_servers.FileName, e.Message);
                }
            }
        }

        /// <summary>
        /// Writes the list to its ShortName in the repository folder; a null list is ignored, and
        /// failures are reported as SaveIndices.
        /// </summary>
        private void SaveList(DownloadableContentList list, IO.DirectoryResourceRepository repos)
        {
            if (list == null)
            {
                return;
            }

            TextWriter writer = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DownloadableContentList));
                writer = new StreamWriter(Path.Combine(repos.DirectoryName, list.ShortName));
                serializer.Serialize(writer, list);
                writer.Close();
            }
            catch (System.Exception e)
            {
                if (this.ErrorOccurred != null)
                {
                    ErrorOccurred(Activity.SaveIndices, list.ShortName, e.Message);
                }
            }
            finally
            {
                try
                {
                    writer.Close();
                }
                catch (System.Exception) { }
            }
        }

        /// <summary>
        /// Loads the module index first if it is missing, which already writes it once through
        /// loadIndices, and then saves it. bSuppressException swallows failures; otherwise they are
        /// rethrown to the caller.
        /// </summary>
        public void SaveModuleList(IO.DirectoryResourceRepository moduleRepository, bool bSuppressException)
        {
            try
            {
                if ((m_moduleIndices == null) && (moduleRepository != null))
                {
                    InitializeModule(moduleRepository);
                }

                SaveList(m_moduleIndices, moduleRepository);
            }
            catch (System.Exception e)
            {
                if (!bSuppressException)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Same as SaveModuleList, for the campaign index.
        /// </summary>
        public void SaveCampaignList(IO.DirectoryResourceRepository campaignRepository, bool bSuppressException)
        {
            try
            {
                if ((m_campaignIndices == null) && (campaignRepository != null))
                {
                    InitializeCampaign(campaignRepository);
                }

                SaveList(m_campaignIndices, campaignRepository);
            }
            catch (System.Exception e)
            {
                if (!bSuppressException)
                {
                    throw e;
                }
            }
        }

        #endregion

        /// <summary>
        /// Concatenates the module resources and then the campaign resources into one array sized
        /// by ResourceCount. The module index must be loaded, and the campaign index may be null.
        /// Example: with 3 module and 2 campaign resources, the module ones fill slots 0 to 2 and
        /// the campaign ones slots 3 to 4.
        /// </summary>
        public DownloadableResource[] GetDownloadableResources()
        {
            DownloadableResource[] all = new DownloadableResource[ResourceCount];

            int i = 0;

            DownloadableResource[] resources = m_moduleIndices.Resources;

            resources.CopyTo(all, i);
            i += resources.Length;

            if (m_campaignIndices != null)
            {
                resources = m_campaignIndices.Resources;
                resources.CopyTo(all, i);
            }
            resources = null;
            return all;

        }

        /// <summary>
        /// Points every module and campaign resource back at the current default server id.
        /// </summary>
        public void ResetAllResourcesToDefaultServer()
        {

            DownloadableResource[] resources = GetDownloadableResources();

            foreach (DownloadableResource resource in resources)
            {
                resource.ResetServers(m_servers.DefaultServerId);
            }
        }

        /// <summary>
        /// Scans campaign entries and then module entries, returning true at the first resource
        /// that lists serverId. It returns false if neither index is loaded or no resource uses the
        /// id.
        /// </summary>
        public bool IsServerInUse(String serverId)
        {

            if (m_campaignIndices != null)
            {
                foreach (DownloadableResource resource in m_campaignIndices.GetResourceList())
                {
                    if (resource.GetServerIds().Contains(serverId))
                    {
                        return true;
                    }
                }
            }

            if (m_moduleIndices != null)
            {
                foreach (DownloadableResource resource in m_moduleIndices.GetResourceList())
                {
                    if (resource.GetServerIds().Contains(serverId))
                    {
                        return true;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Collects resources without a usable download source: downloadable ones with no server
        /// ids and no URL override, and any resource with a server id not found in m_servers. A
        /// resource is added once per unknown id, so it can appear more than once.
        /// </summary>
        public List<DownloadableResource> GetResourcesWithInvalidServer()
        {
            List<DownloadableResource> results = new List<DownloadableResource>();

            foreach (DownloadableResource resource in GetDownloadableResources())
            {
                String[] serverIds = resource.Servers;

                if (serverIds == null || serverIds.Length == 0)
                {
                    if (resource.IsDownloadable)
                    {
                        if (resource.URLOverride == null || resource.URLOverride.Length == 0)
                        {
                            results.Add(resource);
                        }
                    }
                }
                else
                {
                    foreach (String serverId in serverIds)
                    {
                        if (m_servers.getServerById(serverId) == null)
                        {
                            results.Add(resource);
                        }
                    }
                }
            }

            return results;
        }
    }
}
