namespace HSMControlApplication
{
  partial class SearchForm
  {
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchForm));
      this.searchControl1 = new SearchLib.SearchControl();
      this.SuspendLayout();
      // 
      // searchControl1
      // 
      this.searchControl1.Location = new System.Drawing.Point(0, 0);
      this.searchControl1.Name = "searchControl1";
      this.searchControl1.Size = new System.Drawing.Size(284, 262);
      this.searchControl1.TabIndex = 0;
      this.searchControl1.AutoSize = true;
      this.searchControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      // 
      // SearchForm
      // 
      this.AutoSize = true;
      this.AcceptButton = this.searchControl1.SearchButton;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(284, 262);
      this.Controls.Add(this.searchControl1);
      this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
      this.Name = "SearchForm";
      this.Text = "SearchForm";
      this.ResumeLayout(false);
    }

    private SearchLib.SearchControl searchControl1;
  }
}
