/*
 * Keeps a list of rules stored in an XML file plus a schema file, seeding both from source copies
 * when they are missing or on a detected first launch. On a first launch, CustomizeRulesFile
 * replaces both files, turns placeholder export paths into user folders, records the launch date
 * in the registry and saves. LRules then reads one rule per row of the "Rule" table. ApplyRule
 * renders a document and runs the first active rule whose criteria match it. ExecuteAction wraps a
 * single action in a temporary rule that skips criteria and runs it on a new thread. Static
 * helpers report which external applications are installed and save a rendered document as JPEG or
 * EMF.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Threading;
using System.Drawing.Imaging;

using Calbelia.Pen.Utils;
using Calbelia.Pen.Document;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.ApplicationHandlers;

namespace Calbelia.Pen.RuleManager
{
    public class LRuleManager
    {
		/// <summary>
		/// Assigned only in the constructor, so later edits to the rules file do not reach this
		/// instance.
		/// </summary>
		private LRules  m_rules;
		
		public LRuleManager()
		{
            // Must run before LRules is built, because LRules reads the rules file; reseeding
            // afterwards would leave m_rules holding the old rules.
            if (IsFirstLaunch)
			{
                CustomizeRulesFile(); //initialization
            }

			m_rules = new LRules();
		}
		
		public LRules Rules
		{
			get
			{
				return m_rules;
			}
		}

		/// <summary>
		/// True when no FirstLaunchDate is stored, or when the stored first launch is earlier than
		/// PageSetupDate. Example: launch recorded earlier than the setup date gives true;
		/// CustomizeRulesFile then stores the current time, so the next check gives false while the
		/// setup date stays earlier.
		/// </summary>
		public static bool IsFirstLaunch
		{
			get
			{
				string pageSetupDate = "";
				string firstLaunchDate = "";

				LRegManager.GetValue(LRegManager.RegEnum.FirstLaunchDate, ref firstLaunchDate, false);
				if(firstLaunchDate == "")
				{ // first launch A+ (reg problem(migration) or first ever launch of the app)
					LRegManager.GetValue(LRegManager.RegEnum.FirstLaunchDate, ref firstLaunchDate, true);
					return true;
				}

				LRegManager.GetValue(LRegManager.RegEnum.PageSetupDate, ref pageSetupDate, false);
				// The two dates are parsed with different formats: en-US for the setup date and
				// InternalFormat for the launch date. Any parse failure, such as an empty
				// PageSetupDate, gives false.
				try
				{
                    IFormatProvider ifp = new CultureInfo("en-US", false);
                    DateTime dateSetup = Convert.ToDateTime(pageSetupDate, ifp);
					DateTime dateLaunch = Convert.ToDateTime(firstLaunchDate, LResManager.InternalFormat);
					
					if(dateLaunch < dateSetup)
					{ // launch date is prior to setup date
						return true;
					}
					return false;
				}
				catch
				{
					return false;
				}
			}
		}

        /// <summary>
        /// Each availability getter calls ExecuteIntrospection before reading the flags. MAPI and
        /// Outlook count only when positive, while Notes counts when non-zero, so a negative Notes
        /// value still counts as installed.
        /// </summary>
        public static bool IsEmailAvailable
        {
            get
            {
                LApplicationHandlers.ExecuteIntrospection();
                return ((LApplicationHandlers.isMapiInstalled > 0) ||
                (LApplicationHandlers.isOutlookInstalled > 0) ||
                (LApplicationHandlers.isNotesInstalled != 0));
            }
        }

        public static bool IsWordAvailable
        {
            get
            {
                LApplicationHandlers.ExecuteIntrospection();
                return LApplicationHandlers.isWordInstalled != 0;
            }
        }

        public static bool IsCalendarAvailable
        {
            get
            {
                LApplicationHandlers.ExecuteIntrospection();
                return ((LApplicationHandlers.isOutlookInstalled > 0) ||
                    (LApplicationHandlers.isNotesInstalled != 0));
            }
        }

        public static bool IsToDoAvailable
        {
            get
            {
                LApplicationHandlers.ExecuteIntrospection();
                return ((LApplicationHandlers.isOutlookInstalled > 0) ||
                    (LApplicationHandlers.isNotesInstalled != 0));
            }
        }

        public static bool IsPostItAvailable
        {
            get
            {
                LApplicationHandlers.ExecuteIntrospection();
                return LApplicationHandlers.isPostitInstalled != 0;
            }
        }

        /// <summary>
        /// Renders the document first so the dialog overload has an image to save. The suggested
        /// name and folder come from the document's file name.
        /// </summary>
        public static void SaveAsImage(LDocument theDoc)
        {
			LDocumentRenderer dr = new LDocumentRenderer();
			dr.BuildImage(theDoc); 

            SaveAsImage(theDoc.FileName, dr);
        }
		
		/// saves the document associated with ctrl as an image
		public static void SaveAsImage(string longName, LDocumentRenderer dr)
        {
			SaveFileDialog dlg = new SaveFileDialog();

			dlg.DefaultExt = ".jpg";
			dlg.AddExtension = true;

			dlg.Filter = LResManager.GetString(
				UIPackage.Backstage, 
				"ActionExportAsImageFileFilter"
				);

			dlg.Title = LResManager.GetString(
				UIPackage.Backstage, 
				"ActionExportAsImageDialogTitle"
				);

			// suggested name should be the same as the docs original name
			dlg.FileName = 
                Path.GetFileNameWithoutExtension(longName);
			dlg.InitialDirectory = Path.GetDirectoryName(longName);

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				string targetExtension = Path.GetExtension(dlg.FileName).ToLowerInvariant();
				
				// Filter index 1 is the JPEG entry; any other index is handled as EMF. An
				// extension that does not match the chosen filter, whatever its case, is appended,
				// not replaced, so "a.emf" saved as JPEG becomes "a.emf.jpg".
				if(dlg.FilterIndex == 1) // jpeg
				{
					if(targetExtension != ".jpg" && targetExtension != ".jpeg")
					{
						dlg.FileName = dlg.FileName + ".jpg"; 
					}
				}	
				else // emf
				{
					if(targetExtension != ".emf")
					{
						dlg.FileName = dlg.FileName + ".emf"; 
					}
				}
				// The format follows the final extension, which the fixups above have aligned with
				// the filter. Example: "a.jpg" with the EMF filter becomes "a.jpg.emf" and is
				// saved as EMF.
				if(Path.GetExtension(dlg.FileName).ToLowerInvariant() == ".emf")
				{
					dr.Save(dlg.FileName, ImageFormat.Emf); 
				}
				else
				{
					dr.Save(dlg.FileName, ImageFormat.Jpeg); 
				}				
			}
		}

		/// <summary>
		/// Copies the schema and rules files from the source paths when they are absent, then
		/// returns the DataSet filled from the rules XML.
		/// </summary>
		public static DataSet LoadDataSet()
		{
			XmlDataDocument xmlDataDoc = new XmlDataDocument();

			string schemaFilePath = RuleConst.RulesXmlSchemaFilePath;
						
            // check if file exists: if not copy from te app.
            FileInfo fi = new FileInfo(schemaFilePath);
            if (!fi.Exists)
            {
                Directory.CreateDirectory(fi.Directory.FullName);
                FileInfo fiSrc = new FileInfo(RuleConst.SourceRulesXmlSchemaFilePath);
                fiSrc.CopyTo(fi.FullName);
            }
            
			// The schema is read before Load so that XmlDataDocument maps the XML into the tables
			// it defines.
			xmlDataDoc.DataSet.ReadXmlSchema(schemaFilePath);
		
			string rulesFilePath = RuleConst.RulesXmlFilePath;
			
			// check if file exists: if not copy from App dir + custom/init
            fi = new FileInfo(rulesFilePath);
            if (!fi.Exists)
            {
                Directory.CreateDirectory(fi.Directory.FullName);
                FileInfo fiSrc = new FileInfo(RuleConst.SourceRulesXmlFilePath);
                fiSrc.CopyTo(fi.FullName);
                fi.Refresh();
                // Clearing every attribute and then setting Archive alone means a read-only source
                // file yields a writable copy.
                fi.Attributes &= 0;
                fi.Attributes ^= FileAttributes.Archive;

                // By this point the rules file exists, so the LoadDataSet call inside
                // CustomizeRulesFile does not recopy or recurse. The Load below then reads the
                // customized file.
                CustomizeRulesFile();
            }

            xmlDataDoc.Load(rulesFilePath);
			
			return xmlDataDoc.DataSet;
		}

		public static void SaveDataSet(DataSet ds)
		{
			string path = RuleConst.RulesXmlFilePath;

            // check if file exists: if not copy from App dir + custom/init
            FileInfo fi = new FileInfo(path);
            if (!fi.Exists)
            {
                Directory.CreateDirectory(fi.Directory.FullName);
                FileInfo fiSrc = new FileInfo(RuleConst.SourceRulesXmlFilePath);
                fiSrc.CopyTo(fi.FullName);
                fi.Refresh();
                fi.Attributes &= 0;
                fi.Attributes ^= FileAttributes.Archive;
            }

            // Only the data is written; the schema stays in its own file.
            ds.WriteXml(path, XmlWriteMode.IgnoreSchema);
		}

		public static void ManageRulesFiles()
		{
			if (IsFirstLaunch)
			{
				CustomizeRulesFile(); //initialization
			}
		}

		/// <summary>
		/// Rewrites both files from source even if they already exist, so any rules the user
		/// changed are lost.
		/// </summary>
		public static void CustomizeRulesFile()
		{
			//========= .rules.config

			// extra step: delete orig Rules.config
			string sRulesConfigPath = RuleConst.RulesXmlSchemaFilePath;
			FileInfo fi = new FileInfo(sRulesConfigPath);
			if(fi.Exists)
			{
				try
				{
					// A failed delete is ignored here; the copy below overwrites the file.
					fi.Delete();
				}
				// sometimes on NT, because of a dot.Net bug, it cannot remove the file
				catch{}
			}

            Directory.CreateDirectory(fi.Directory.FullName);
            FileInfo fiSrc = new FileInfo(RuleConst.SourceRulesXmlSchemaFilePath);
			fiSrc.CopyTo(fi.FullName, true);

			//========= .xml

			string sConfigPath = RuleConst.RulesXmlFilePath;

			// extra step: delete orig Rules.xml
			fi = new FileInfo(sConfigPath);
			if (fi.Exists)
			{
				// Unlike the schema delete, this one is unguarded. The copy below does not
				// overwrite, so it needs this delete to have succeeded.
				fi.Delete();
			}

            Directory.CreateDirectory(fi.Directory.FullName);
            fiSrc = new FileInfo(RuleConst.SourceRulesXmlFilePath);
			fiSrc.CopyTo(fi.FullName);
			fi.Refresh();

			// ReadOnly is cleared so the final SaveDataSet can write to the copy.
			fi.Attributes &= ~ FileAttributes.ReadOnly; 
			fi.Attributes ^= FileAttributes.Normal; 

			// Both ds and the new LRules read the same freshly copied file, so rule index r
			// matches row index r.
			DataSet ds = LoadDataSet();
			
			LRules rules = new LRules();
			for(int r = 0; r < rules.Count ;r++)
			{
				LRule rule = rules[r];
										
				for(int a = 0; a < rule.Actions.Count; a ++)
				{
					LAction act = (LAction) rule.Actions[a];
					if(act.ActionType == RuleConst.ActionEnum.ExportNote &&
						((LActionExportNote)act).Path == "**Project**")
					{
                        ((LActionExportNote)act).Path =
                            Path.Combine(
                            LRegManager.GetSpecialFolderPath(LRegManager.SpecialFolderPathEnum.MyDocuments),
                            LResManager.GetString(UIPackage.Config, "SampleRulePath"));

						// Writes the updated rule back into row r of every table. This needs each
						// table to have a row at index r.
						foreach(DataTable t in ds.Tables)
						{
							DataRow dr = t.Rows[r];
							LRule.RuleToDataSet(t, rule, ref dr, r);
						}
						// Only the first placeholder action in a rule is resolved and written;
						// later actions of that rule are not visited.
						break;
					}
					if(act.ActionType == RuleConst.ActionEnum.ExportJpeg &&
						((LActionExportJpeg)act).Path == "**MyPictures**")
					{
						((LActionExportJpeg)act).Path = 
							LRegManager.GetSpecialFolderPath(
							LRegManager.SpecialFolderPathEnum.MyPictures);
						
						foreach(DataTable t in ds.Tables)
						{
							DataRow dr = t.Rows[r];
							LRule.RuleToDataSet(t, rule, ref dr, r);
						}
						break;
					}
				}
			}

            // Storing the current time here is what makes IsFirstLaunch return false afterwards.
            LRegManager.RegValue regValue = new LRegManager.RegValue();
            regValue.sz = DateTime.Now.ToString(LResManager.InternalFormat);
            LRegManager.GetSetValue(LRegManager.RegEnum.FirstLaunchDate,
                LRegManager.RegOpEnum.Set,
                ref regValue);
		
			SaveDataSet(ds);
		}

		/// <summary>
		/// Export actions target the folder of the renderer's document. Undefined and unlisted
		/// actions return before any thread is started.
		/// </summary>
		public static void ExecuteAction(LDocumentRenderer aDocRend, RuleConst.ActionEnum action)
		{
			//ok now create a temp rule to call an action
			LRule r = new LRule();
			r.IsActive = true; 
			string path = "";

			switch(action)
			{
                case RuleConst.ActionEnum.OpenCalendar:
					{
                        LActionOpenCalendar newAct = new LActionOpenCalendar(true);
						r.Actions.Add(newAct);
						break;
					}
				case RuleConst.ActionEnum.OpenEmail:
					{
					    LActionOpenEmail newAct = new LActionOpenEmail(true);
						r.Actions.Add(newAct);
						break;
					}
				case RuleConst.ActionEnum.OpenNote:
					{
                        LActionOpenNote newAct = new LActionOpenNote(true);
						r.Actions.Add(newAct);
						break;
					}
				case RuleConst.ActionEnum.OpenPostIt:
					{
                        LActionOpenPostIt newAct = new LActionOpenPostIt(true);
						r.Actions.Add(newAct);
						break;
					}
                case RuleConst.ActionEnum.OpenToDo:
					{
                        LActionOpenToDo newAct = new LActionOpenToDo(true);
						r.Actions.Add(newAct);
						break;
					}
				case RuleConst.ActionEnum.ExportJpeg:
					{
						path = Path.GetDirectoryName(aDocRend.Document.FileName);
						LActionExportJpeg newAct = new LActionExportJpeg(true, path);
						r.Actions.Add(newAct);
						break;
					}
                case RuleConst.ActionEnum.ExportNote:
					{
						path = Path.GetDirectoryName(aDocRend.Document.FileName);
                        LActionExportNote newAct = new LActionExportNote(true, path);
						r.Actions.Add(newAct);
						break;
					}
				case RuleConst.ActionEnum.ExportEmf:
					{
						path = Path.GetDirectoryName(aDocRend.Document.FileName);
						LActionExportEmf newAct = new LActionExportEmf(true, path);
						r.Actions.Add(newAct);
						break;
					}
				case RuleConst.ActionEnum.ExportAnnotations:
					{
						path = Path.GetDirectoryName(aDocRend.Document.FileName);
						LActionExportRename newAct = new LActionExportRename(true, path);
						r.Actions.Add(newAct);
						break;
					}
				case RuleConst.ActionEnum.Undefined:
					return;
				default:
					return;
			}
			// The temporary rule has no criteria to match, so they are skipped.
			r.IgnoreCriteria = true;
			r.DocRend = aDocRend;
			// The call returns at once while the action runs; aDocRend is used by the new thread
			// afterwards.
			Thread newThread = new Thread(new ThreadStart(r.Execute));
            newThread.Name = "ExecuteAction";
			newThread.Start();
		}
		/// <summary>	
		/// looks at the current doc, finds a matching rule, and fires off the rule - 
		/// if one exists.
		/// </summary>	
		public void ApplyRule(LDocument aDocument)
		{
			// Only the first matching rule in list order executes, because the loop returns right
			// after ExecuteRule. Each run gets a freshly built image of the document.
			LRule[] rulesToApply = m_rules.GetMatchingRules(aDocument);

			foreach(LRule r in rulesToApply)
			{
				if(r.IsActive)
				{
					LDocumentRenderer dr =  new LDocumentRenderer();
					dr.BuildImage(aDocument);
					r.IgnoreCriteria = false;
					r.DocRend = dr;
					r.ExecuteRule(); 
					return;
				}
			}
		}
	}

	public class LRules
	{
		//array of LRule's
		protected System.Collections.ArrayList  m_Rules;

		//	default indexer for Rules
		public LRule this[int idx]
		{
			get 
			{ 
				if(idx > -1 && idx < m_Rules.Count)
				{
					return (LRule) m_Rules[idx];
				}
				throw new ArgumentOutOfRangeException("Invalid index");
			}
			set 
			{ 
				if(idx > -1 && idx < m_Rules.Count)
				{
					m_Rules[idx] = value; 
				}
				else if(idx == m_Rules.Count) // add
				{
                    m_Rules.Add(value);
				}
				else
				{
					throw new ArgumentOutOfRangeException("Invalid index");
				}
			}
		}

		public int Count {get {return m_Rules.Count;}}

		/// <summary> 
		/// loads the default xml file
		/// </summary>
		public LRules()	
		{
			// Builds one LRule per "Rule" row in order, so list index equals row index, which
			// CustomizeRulesFile relies on. The DataSet is disposed once the rules are built.
			DataSet ds = LRuleManager.LoadDataSet();
			m_Rules = new System.Collections.ArrayList(10);

			for(int r = 0; r < ds.Tables["Rule"].Rows.Count; r++)
			{
				LRule rule =  LRule.FromDataSet(ds, r);
				m_Rules.Add(rule);
			}
            ds.Dispose();
		}

		/// <summary> 
		/// get all the rules wich are handled*
		/// </summary>
        public LRule[] GetMatchingRules(LDocument aPenDoc)
		{						
			// Keeps only active rules whose criteria accept the document, in stored order. The
			// result is an empty array when nothing matches.
			System.Collections.ArrayList rules = new System.Collections.ArrayList(5);
			
			for(int i = 0; i < m_Rules.Count; i ++)
			{
				LRule r = (LRule) m_Rules[i];
				if(r.IsActive && r.Criteria.Check(aPenDoc))
				{    
                    rules.Add(r);
				}
			}						
			LRule[] matchingRules = new LRule[rules.Count];
			rules.CopyTo(0, matchingRules, 0, matchingRules.Length);

			return matchingRules;
		}
	}
}
