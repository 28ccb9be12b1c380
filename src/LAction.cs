using System;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;

namespace   Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Base class to be used when deriving from one of the Action classes.
	/// </summary>
	public abstract class LAction
	{
		/// <summary>
		/// Internal State of the execution of the action
		/// </summary>
		public enum ExecutionStatusEnum
		{
			/// <summary>
			/// Ok and Nok are set only by Execute; NeverTried stays until an active action has run
			/// once, so an inactive action never leaves it.
			/// </summary>
			Ok = 0,
			Nok = 1,
			NeverTried = 2
		};

        // Tells whether the action is active or not
		bool m_Active;
		/// <summary>
		/// Execution order
		/// </summary>
		protected int m_ExecutionOrder;
		/// 
		/// Execution status of the action
		protected ExecutionStatusEnum m_ExecutionStatus;
		/// <summary>
		/// Type of the action
		/// </summary>
		protected readonly RuleConst.ActionEnum m_ActionType;
        /// Message which is displayed when the log is enabled
        protected string  m_Message;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="active">Tells whether the action has to be active at load time</param>
        public LAction( bool active, RuleConst.ActionEnum actionType )
        {
            // The message starts empty and stays empty until Execute runs on an active action.
            m_Active          = active;
            m_ActionType      = actionType;
            m_ExecutionStatus = LAction.ExecutionStatusEnum.NeverTried;
            m_Message         = "";
        }

        /// <summary>
        /// Generic executing action method
        /// </summary>
        /// <param name="aDocRend"> document to perform the action on</param>
        public abstract bool Execute( LDocumentRenderer aDocRend, bool isAuto);

		/// <summary>
		/// Method used to accumulate history data after an action has been performed
		/// </summary>
		/// <param name="DocRend">Document to perform the action on</param>
		/// <param name="isAuto">Value telling the class if the action has been manually invoked or not</param>
		/// <param name="Action">Action type value to add into history</param>
		protected void UpdateActionHistory( LDocumentRenderer DocRend, bool isAuto, RuleConst.ActionEnum Action )
		{
			// Every failure here is swallowed, so a missing or read-only attached file never stops
			// the action that called this.
			try
			{
				// add the action in the history of performed actions
				DocRend.Document.History.Actions.Add( DateTime.Now, Action, RuleConst.ActionStatusEnum.Ok, isAuto );				
				// The parent document is saved before its attachments, so its history entry is
				// kept even if an attachment fails to load.
				DocRend.Document.Save();
				// see if the document that has been named actually is a collection of pen documents
				// then update them too because in a collection of pen documents, each attached file
				// has its own history...
				foreach( string attachedFilePath in DocRend.Document.AttachedFileList )
				{
					// Only attachments ending in ".pen" carry their own history; any other
					// attached file is left untouched. The match is case-sensitive, so ".PEN" is
					// skipped.
					if( attachedFilePath.EndsWith( ".pen" ) )
					{
						// Each attached pen document is loaded from its own path, updated and
						// saved on its own.
						LDocument aPenDoc = new LDocument( attachedFilePath );
						aPenDoc.History.Actions.Add( DateTime.Now, Action, RuleConst.ActionStatusEnum.Ok, isAuto );
						aPenDoc.Save();
					}
				}				
			}
			catch {}
		}

		/// <summary>
		/// Flag indicating if the action is active
		/// </summary>
		public bool IsActive
		{
			// Every Execute checks this flag first and returns true without doing anything when it
			// is false.
			get { return m_Active; }
			set { m_Active = value; }

		}

		////////////
		// properties

		/// <summary>
		/// Returns the action type
		/// </summary>
		public RuleConst.ActionEnum ActionType
		{
			// Fixed at construction; each subclass passes its own enum value to the base
			// constructor.
			get { return m_ActionType; }
		}

		/// <summary>
		/// Returns the execution order
		/// </summary>
		public int ExecutionOrder
		{
			// Set by the intermediate base classes: 0 for content changes, 1 for exports, 2 for
			// opening in another application.
			get { return m_ExecutionOrder; }
		}

		/// <summary>
		/// Returns the execution status
		/// </summary>
		public ExecutionStatusEnum ExecutionStatus
		{
			get { return m_ExecutionStatus; }
		}

		/// <summary>
		/// Returns the execution status message
		/// </summary>
		public string Message
		{
			// Holds the localized success or error text from the last active run.
			get { return m_Message; }
			set { m_Message = value; }
		}

	}  
}
