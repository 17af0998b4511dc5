namespace zaldaNia.Canvas.Input{public delegate void GestureEventHandler(object sender,gjgkgcmipafqjbmo me);}
