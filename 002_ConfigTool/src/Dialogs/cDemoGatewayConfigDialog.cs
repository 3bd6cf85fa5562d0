/*
 * Shows the demo gateway's parameters in a property grid and writes them back through demo.cfg in
 * the configuration folder. ShowDialog passes that file to LoadDemoParameters and binds the grid
 * to a wrapper whose properties read and write the static cDemoProperties.m_demo_gateway directly.
 * OK passes the same path to StoreDemoParameters. Grid edits therefore change the shared gateway
 * immediately. Cancel only skips the store, and the next ShowDialog calls the load again before
 * showing.
 */
using System;
using System.Windows.Forms;

namespace Config_Tool.Dialogs
{
  public partial class cDemoGatewayConfigDialog : Form
  {
    /// <summary>
    /// Because this is static, every dialog instance binds to the same wrapper; the wrapper holds
    /// no data of its own.
    /// </summary>
    private static cDemoGatewayProperties m_demo_information = new cDemoGatewayProperties();

    public cDemoGatewayConfigDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Hides Form.ShowDialog with new, so a call through a Form-typed reference skips the load and
    /// the grid binding.
    /// </summary>
    public new DialogResult ShowDialog()
    {
      //load demo parameters
      TORRILOR.cTORRILOR.cDemoProperties.LoadDemoParameters(cApplicationHub.CONFIG_PATH + "\\demo.cfg");
      //"mirror" information
      UpdateDemoInformation();
      //show dialog
      return base.ShowDialog();
    }

    private void OKButton_Click(object sender, EventArgs e)
    {
      // This path must match the one loaded in ShowDialog, or edits go to a different file than
      // they came from.
      TORRILOR.cTORRILOR.cDemoProperties.StoreDemoParameters(cApplicationHub.CONFIG_PATH + "\\demo.cfg");
      DialogResult = DialogResult.OK;
      this.Close();
    }

    private void cDemoGatewayConfigDialog_Shown(object sender, EventArgs e)
    {
      // Runs in Shown, after ShowDialog has already bound m_demo_information, so the grid holds
      // its rows when the splitter call inspects it.
      cApplicationHub.MoveSplitterToLongestDisplayName(propertyGrid1, 12);
      OKButton.Focus();
    }

    private void UpdateDemoInformation()
    {
      // Repeats the designer's grid settings before binding. The final Refresh makes the grid call
      // the getters again, so it shows the values just loaded.
      propertyGrid1.ToolbarVisible = false;
      propertyGrid1.PropertySort = PropertySort.NoSort;
      propertyGrid1.HelpVisible = false;
      propertyGrid1.SelectedObject = m_demo_information;
      propertyGrid1.Refresh();
    }

    /// <summary>
    /// Adapter for the grid: each property forwards to m_demo_gateway and carries a cDisplayName
    /// key. Properties with only a getter appear as read-only rows.
    /// </summary>
    private class cDemoGatewayProperties
    {
      /// <summary>
      /// The GetItem overloads convert the stored class value into the shown string, and convert
      /// the chosen string back into a class value in the setter.
      /// </summary>
      [System.ComponentModel.TypeConverter(typeof(cApplicationHub.cGatewayClassConverter))]
      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_0")]
      public string Class
      {
        get
        {
          return cApplicationHub.cGatewayClassConverter.GetItem(TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.Class);
        }
        set
        {
          TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.Class = cApplicationHub.cGatewayClassConverter.GetItem(value);
        }
      }

      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_1")]
      public string PhysicalAddress
      {
        get
        {
          return TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.PhysicalAddress;
        }
      }

      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_2")]
      public int AccessDelayInMilliseconds
      {
        get
        {
          return TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.AccessDelayInMilliseconds;
        }
        set
        {
          TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.AccessDelayInMilliseconds = value;
        }
      }

      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_3")]
      public int NumOutputs
      {
        get
        {
          return TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.NumOutputs;
        }
      }

      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_4")]
      public int NumBallasts
      {
        get
        {
          return TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.NumBallasts;
        }
      }

      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_5")]
      public int NumGroups
      {
        get
        {
          return TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.NumGroups;
        }
      }

      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_6")]
      public int NumRegler
      {
        get
        {
          return TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.NumRegler;
        }
      }

      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_7")]
      public int NumSensors
      {
        get
        {
          return TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.NumSensors;
        }
      }

      /// <summary>
      /// Reads as GetItem(false) whenever NumGroups is 0, even if the stored flag is true; for
      /// example, NumGroups 0 with the flag true shows the no item. The setter ignores writes in
      /// that case, so the flag changes only while at least one group exists.
      /// </summary>
      [System.ComponentModel.TypeConverter(typeof(cApplicationHub.cYesNo))]
      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_8")]
      public string AddToLastGroupEnable
      {
        get
        {
          return cApplicationHub.cYesNo.GetItem((TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.NumGroups > 0) && TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.AddToLastGroupEnable);
        }
        set
        {
          if (TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.NumGroups > 0)
          {
            TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.AddToLastGroupEnable = cApplicationHub.cYesNo.GetItem(value);
          }
        }
      }

      /// <summary>
      /// Plain yes/no mapping in both directions, with no dependence on the other fields.
      /// </summary>
      [System.ComponentModel.TypeConverter(typeof(cApplicationHub.cYesNo))]
      [cApplicationHub.cDisplayName("DEMO_PROPERTY_HEADER_TXT_9")]
      public string AutoAddressingEnabled
      {
        get
        {
          return cApplicationHub.cYesNo.GetItem(TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.AutoAddressingEnabled);
        }
        set
        {
          TORRILOR.cTORRILOR.cDemoProperties.m_demo_gateway.AutoAddressingEnabled = cApplicationHub.cYesNo.GetItem(value);
        }
      }

    }
  }
}
