/*
 * Holds one rule: a description, an order, an active flag, one LCriteria and a list of LAction
 * objects to run on documents that match. FromDataSet gathers one rule's values from the same row
 * index of several named tables and passes them to the long constructor, which turns the numeric
 * codes into criteria and action objects. RuleToDataSet writes a rule back one table at a time.
 * Execute and ExecuteRule test the document held in DocRend, sort the actions by ExecutionOrder
 * and run each against that renderer, so DocRend must be set before they are called.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.ApplicationHandlers;

namespace Calbelia.Pen.RuleManager
{
	public class LRule
	{
		private string m_Description;
		private int m_Order;
		private bool m_Active;
		private LCriteria m_Criteria;
		private ArrayList m_Actions;
        //NPI - Start
        private LDocumentRenderer m_docRend;
        /// <summary>
        /// Shared by IgnoreCriteria and IsManual, so both properties always hold the same value;
        /// when true, the run methods skip both the criteria and the Done check but still require
        /// IsActive.
        /// </summary>
        private bool m_bIgnoreCriteria;

        /// <summary>
        /// Renderer whose Document the parameterless run methods test and act on; no constructor
        /// sets it, so it stays null until assigned.
        /// </summary>
        public LDocumentRenderer DocRend
        {
            get { return m_docRend; }
            set { m_docRend = value; }
        }

        public bool IgnoreCriteria
        {
            get { return m_bIgnoreCriteria; }
            set { m_bIgnoreCriteria = value; }
        }

       
        // IsManual kept for backward compatibility
        public bool IsManual
        {
            get { return m_bIgnoreCriteria; }
            set { m_bIgnoreCriteria = value; }
        }

        //NPI - END

        #region Constructors

        public LRule()
		{
			m_Description = "";
			m_Order = -1;
			m_Active = false;
			m_Criteria = new LCriteria();
			m_Actions = new ArrayList();
		}
		
		/// <summary>
		/// The criteria are copied into a new LCriteria, but new ArrayList copies only the list, so
		/// both rules share the same action objects and a change to one action shows in both.
		/// DocRend and IgnoreCriteria are not copied and start as null and false.
		/// </summary>
		public LRule(LRule aRule)
		{
			m_Description = aRule.Description;
			m_Order = aRule.Order;
			m_Active = aRule.IsActive;
			m_Criteria = new LCriteria(aRule.Criteria);
			m_Actions = new ArrayList(aRule.Actions);//clone
		}

		/// <summary>
		/// Turns stored codes into objects; the uint arguments are cast to the enums without any
		/// range check.
		/// </summary>
		public LRule(string ruleDescription, int ruleOrder, bool ruleActive,
			uint criteriaActivity, string criteriaTitle, string criteriaTo,
			uint criteriaMatchingTo, uint criteriaMatchingTitle, 
			bool actionSetToIsActive, string actionSetTo, 
			bool actionSetTitleIsActive, string actionSetTitle, 
			bool actionOpenAsIsActive, uint actionOpenAsType, 
			bool actionSaveAsIsActive, string actionSaveAsIn, uint actionSaveAsType)
		{
			m_Description = ruleDescription;
			m_Order = ruleOrder;
			m_Active = ruleActive;

			// Title is passed before to, following the LCriteria constructor's parameter order.
			m_Criteria = new LCriteria((RuleConst.ActivityEnum)criteriaActivity, 
				criteriaTitle, 
				criteriaTo, 
				(RuleConst.MatchingEnum)criteriaMatchingTo, 
				(RuleConst.MatchingEnum)criteriaMatchingTitle);

            // The list always starts with the To and Title actions, followed by at most one open
            // action and at most one export action, so it holds two to four entries.
            m_Actions = new ArrayList(4);

            LActionMITo to = new LActionMITo(actionSetToIsActive, actionSetTo);
            LActionMITitle title = new LActionMITitle(actionSetTitleIsActive, actionSetTitle);
            
            m_Actions.Add(to);
            m_Actions.Add(title);  

            LActionOpen open;

            // A code that matches no case adds no open action at all, whatever
            // actionOpenAsIsActive says.
            switch (actionOpenAsType)
            {
                case (uint)RuleConst.ActionEnum.OpenAsEmail:
                    open = new LActionOpenEmail(actionOpenAsIsActive); m_Actions.Add(open); break;
                case (uint)RuleConst.ActionEnum.OpenAsNote:
                    open = new LActionOpenNote(actionOpenAsIsActive); m_Actions.Add(open); break;
                case (uint)RuleConst.ActionEnum.OpenAsToDo:
                    open = new LActionOpenToDo(actionOpenAsIsActive); m_Actions.Add(open); break;
                case (uint)RuleConst.ActionEnum.OpenAsCalendarEntry:
                    open = new LActionOpenCalendar(actionOpenAsIsActive); m_Actions.Add(open); break;
                case (uint)RuleConst.ActionEnum.OpenAsPostIt:
                    open = new LActionOpenPostIt(actionOpenAsIsActive); m_Actions.Add(open); break;
                default:
                break;
            }

            LActionExport export;

            // The five image codes all build the same LActionExportJpeg with the same arguments,
            // and the specific code is not passed to it. An unmatched code adds no export action.
            switch (actionSaveAsType)
            {
                case (uint)RuleConst.ActionEnum.SaveAsEMF:
                    export = new LActionExportEmf(actionSaveAsIsActive, actionSaveAsIn); m_Actions.Add(export); break;
                case (uint)RuleConst.ActionEnum.SaveAsJpeg:
                case (uint)RuleConst.ActionEnum.SaveAsGif:
                case (uint)RuleConst.ActionEnum.SaveAsPng:
                case (uint)RuleConst.ActionEnum.SaveAsTiff:
                case (uint)RuleConst.ActionEnum.SaveAsBmp:
                    export = new LActionExportJpeg(actionSaveAsIsActive, actionSaveAsIn); m_Actions.Add(export); break;
                case (uint)RuleConst.ActionEnum.SaveAsRename:
                    export = new LActionExportRename(actionSaveAsIsActive, actionSaveAsIn); m_Actions.Add(export); break;
                case (uint)RuleConst.ActionEnum.SaveAsNote:
                    export = new LActionExportNote(actionSaveAsIsActive, actionSaveAsIn); m_Actions.Add(export); break;
                default:
                break;
            }

		}

		#endregion

		#region Properties

		public string Description
		{
			get{return m_Description;}
			set{m_Description = value;}
		}

		public int Order
		{
			get{return m_Order;}
			set{m_Order = value;}
		}

		public bool IsActive
		{
			get{return m_Active;}
			set{m_Active = value;}
		}

		public LCriteria Criteria
		{
			get{return m_Criteria;}
			set{m_Criteria = value;}
		}

		public ArrayList Actions
		{
			get{return m_Actions;}
			set{m_Actions = value;}
		}

		#endregion

		#region DataSet to Rule convertion

		/// <summary>
		/// Reads row rowNum from every table in the set, including Actions and tables with any
		/// other name, so each table must have at least rowNum + 1 rows or the row lookup throws.
		/// The rows at one index across the tables are taken to describe the same rule. Text that
		/// int.Parse, uint.Parse or bool.Parse cannot read throws a FormatException.
		/// </summary>
		public static LRule FromDataSet (DataSet ds, int rowNum)
		{
			/// Default values & init
			string ruleDescription = "";
			int ruleOrder = -1;
			bool ruleActive = false;
			uint criteriaActivity = 0;
			string criteriaTitle = "";
			string criteriaTo = "";
			uint criteriaMatchingTo = 0;
			uint criteriaMatchingTitle = 0;
			bool actionSetToIsActive = false;
			string actionSetTo = "";
			bool actionSetTitleIsActive = false;
			string actionSetTitle = "";
			bool actionOpenAsIsActive = false;
			uint actionOpenAsType = 0;
			bool actionSaveAsIsActive = false;
			string actionSaveAsIn = "";
			uint actionSaveAsType = 0;

			// A table missing from the set leaves its values at the defaults above; with no Rule
			// table, for example, the result is an inactive rule with an empty description and
			// order -1.
			foreach (DataTable dt in ds.Tables)
			{
				DataRow dr = dt.Rows[rowNum];
				if (dt.TableName == "Rule")
				{
					ruleDescription = dr["Description"].ToString();
					ruleOrder = int.Parse(dr["Order"].ToString());
					ruleActive = bool.Parse(dr["Active"].ToString());
				}
				else if (dt.TableName == "Criterias")
				{
					criteriaActivity = uint.Parse(dr["Activity"].ToString());
				}
				else if (dt.TableName == "FieldTo")
				{
					criteriaMatchingTo = uint.Parse(dr["matching"].ToString());
					criteriaTo = dr["FieldTo_Text"].ToString();
				}
				else if (dt.TableName == "FieldTitle")
				{
					criteriaMatchingTitle = uint.Parse(dr["matching"].ToString());
					criteriaTitle = dr["FieldTitle_Text"].ToString();
				}
				else if (dt.TableName == "Actions")
				{}
				else if (dt.TableName == "TypeSetTo")
				{
					actionSetToIsActive = bool.Parse(dr["active"].ToString());
					actionSetTo = dr["TypeSetTo_Text"].ToString();
				}
				else if (dt.TableName == "TypeSetTitle")
				{
					actionSetTitleIsActive = bool.Parse(dr["active"].ToString());
					actionSetTitle = dr["TypeSetTitle_Text"].ToString();
				}
				else if (dt.TableName == "TypeOpenAs")
				{
					actionOpenAsIsActive = bool.Parse(dr["active"].ToString());
					actionOpenAsType = uint.Parse(dr["Type"].ToString());
				}
				else if (dt.TableName == "TypeSaveAs")
				{
					actionSaveAsIsActive = bool.Parse(dr["active"].ToString());
					actionSaveAsType = uint.Parse(dr["Type"].ToString());
					actionSaveAsIn = dr["Directory"].ToString();
				}
			}

			return new LRule(ruleDescription, ruleOrder, ruleActive, criteriaActivity, criteriaTitle, criteriaTo,
				criteriaMatchingTo, criteriaMatchingTitle, actionSetToIsActive, actionSetTo, 
				actionSetTitleIsActive, actionSetTitle, actionOpenAsIsActive, actionOpenAsType, 
				actionSaveAsIsActive, actionSaveAsIn, actionSaveAsType);
		}

		#endregion
      
        #region Rule to DataSet convertion
        /// <summary>
        /// Fills only the columns that belong to the table named by dataTable, so the caller must
        /// call this once per table, each time passing a row of that table.
        /// </summary>
        public static void RuleToDataSet (DataTable dataTable, LRule aRule, ref DataRow dataRow, int order)
        {
            if (dataTable.TableName == "Rule")
            {
                dataRow["Description"] = aRule.Description;
                // The row stores order + 1, so a caller passing zero-based index 0 writes 1, and
                // FromDataSet later reads that 1 back unchanged as the rule's Order.
                dataRow["Order"] = order + 1;
                dataRow["Active"] = aRule.IsActive;
            }

            else if (dataTable.TableName == "Criterias")
            {
                dataRow["Activity"] = aRule.Criteria.Activity;
            }

            else if (dataTable.TableName == "FieldTo")
            {
                dataRow["matching"] = aRule.Criteria.MatchingTo;
                dataRow["FieldTo_Text"] = aRule.Criteria.To;
            }

            else if (dataTable.TableName == "FieldTitle")
            {
                dataRow["matching"] = aRule.Criteria.MatchingTitle;
                dataRow["FieldTitle_Text"] = aRule.Criteria.Title;
            }

            else if (dataTable.TableName == "Actions")
            {}

            else if (dataTable.TableName == "TypeSetTo")
            {
                // Every action is scanned and the row is written for each ModifyTo action found,
                // so if there are several the last one wins; if there are none the row keeps what
                // it held.
                for (int i = 0; i < aRule.Actions.Count; i++)
                {
                    if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.ModifyTo)
                    {
                        dataRow["active"] = ((LActionMITo)aRule.Actions[i]).IsActive;
                        dataRow["TypeSetTo_Text"] = ((LActionMITo)aRule.Actions[i]).To;
                    }
                }
            }

            else if (dataTable.TableName == "TypeSetTitle")
            {
                for (int i = 0; i < aRule.Actions.Count; i++)
                {
                    if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.ModifyTitle)
                    {
                        dataRow["active"] = ((LActionMITitle)aRule.Actions[i]).IsActive;
                        dataRow["TypeSetTitle_Text"] = ((LActionMITitle)aRule.Actions[i]).Title;
                    }
                }
            }

            else if (dataTable.TableName == "TypeOpenAs")
            {
                // Only these five open types are written, with the same last-one-wins rule; when
                // the rule has no open action the Type and active columns are left untouched.
                for (int i = 0; i < aRule.Actions.Count; i++)
                {
                    if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.OpenAsCalendarEntry)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.OpenAsCalendarEntry;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                    else if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.OpenAsEmail)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.OpenAsEmail;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                    else if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.OpenAsNote)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.OpenAsNote;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                    else if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.OpenAsPostIt)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.OpenAsPostIt;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                    else if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.OpenAsToDo)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.OpenAsToDo;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                }
            }

            else if (dataTable.TableName == "TypeSaveAs")
            {
                // Only Jpeg, Note, EMF and Rename are written; any other export type leaves Type,
                // Directory and active as they already were in the row.
                for (int i = 0; i < aRule.Actions.Count; i++)
                {
                    if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.SaveAsJpeg)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.SaveAsJpeg;
                        dataRow["Directory"] = ((LActionExport)aRule.Actions[i]).Path;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                    else if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.SaveAsNote)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.SaveAsNote;
                        dataRow["Directory"] = ((LActionExport)aRule.Actions[i]).Path;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                    else if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.SaveAsEMF)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.SaveAsEMF;
                        dataRow["Directory"] = ((LActionExport)aRule.Actions[i]).Path;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                    else if (((LAction)aRule.Actions[i]).ActionType == RuleConst.ActionEnum.SaveAsRename)
                    {
                        dataRow["Type"] = (uint)RuleConst.ActionEnum.SaveAsRename;
                        dataRow["Directory"] = ((LActionExport)aRule.Actions[i]).Path;
                        dataRow["active"] = ((LAction)aRule.Actions[i]).IsActive;
                    }
                }
            }
        }
		#endregion

		#region Methods
        /// <summary>
        /// Runs against the renderer passed in rather than DocRend. Returns false when any action's
        /// Execute returns false, and true when the rule is inactive or does not match, since then
        /// nothing failed.
        /// </summary>
        [Obsolete()]
		public bool Execute(LDocumentRenderer aDocRend, bool ignoreCriteria)
		{
			bool retCode = true;
			if (IsActive)
			{
                // By operator precedence this is (Check and Done) or ignoreCriteria, so
                // ignoreCriteria skips both the criteria and the Done flag, but not IsActive.
                if (Criteria.Check(aDocRend.Document) && aDocRend.Document.EditableEmbeddedTags.Done || ignoreCriteria)
                    {
                        // The sort reorders m_Actions in place, so the list returned by Actions
                        // stays in execution order afterwards. ArrayList.Sort is not stable, so
                        // actions with equal ExecutionOrder may run in any relative order.
                        m_Actions.Sort(new ActionExecutionOrderComparer());
                        foreach(LAction action in m_Actions)
                        {
                            // ignoreCriteria plays the part of the manual flag here, so a rule
                            // run on demand writes its history as not automatic.
                            if (!action.Execute(aDocRend, !ignoreCriteria))
                                retCode = false;
                        }
                    }
                }
			return retCode;
		}

        //NPI - Start
        public void ExecuteRule()
        {
            bool retCode = true;
            if (IsActive)
            {
                // Same gate as the obsolete Execute, with IsManual in place of the ignoreCriteria
                // argument.
                if (Criteria.Check(DocRend.Document) && DocRend.Document.EditableEmbeddedTags.Done || IsManual)
                {
                    m_Actions.Sort(new ActionExecutionOrderComparer());
                    foreach (LAction action in m_Actions)
                    {
                        // The renderer's matrix is reset before each action, so no action sees
                        // matrix state left behind by the action before it.
                        DocRend.Matrix.Reset();
                        if (!action.Execute(DocRend, !IsManual))
                            retCode = false;
                    }
                }
            }

            // Errors are reported only after every action has run; each active action whose
            // ExecutionStatus is Nok gets its own modal error box showing its Message, one after
            // another.
            if (!retCode)
            {
                foreach (LAction action in m_Actions)
                {
                    if (action.IsActive && action.ExecutionStatus == LAction.ExecutionStatusEnum.Nok)
                    {
                        MessageBox.Show(null, action.Message,
                            LResManager.GetString(UIPackage.RuleManager, "EMExecutionActionCaption"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the actions like ExecuteRule, but without resetting the matrix and without
        /// reporting or returning failures. The gate uses IgnoreCriteria and the flag passed to
        /// each action uses IsManual, and both read the same field.
        /// </summary>
        public void Execute()
        {
            if (IsActive)
            {
                if (Criteria.Check(DocRend.Document) && DocRend.Document.EditableEmbeddedTags.Done || IgnoreCriteria)
                {
                    m_Actions.Sort(new ActionExecutionOrderComparer());
                    foreach (LAction action in m_Actions)
                    {
                        action.Execute(DocRend, !IsManual);
                    }
                }
            }
        }
        //NPI - End


        #endregion

        #region IComparer Implementation
        class ActionExecutionOrderComparer : IComparer
        {
            /// <summary>
            /// Orders actions by ExecutionOrder in ascending order; for example, actions with
            /// orders 3, 1 and 2 run as 1, 2, 3. Any element that is not an LAction makes the cast
            /// throw during the sort.
            /// </summary>
            public int Compare(object o1, object o2)
            {
                return ((LAction)o1).ExecutionOrder.CompareTo(((LAction)o2).ExecutionOrder);
            }
        }
        #endregion IComparer Implementation
    }
}
